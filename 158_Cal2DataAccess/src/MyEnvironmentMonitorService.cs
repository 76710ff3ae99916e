/*
 * Holds a single shared service that reads the configured temperature/humidity device and
 * barometric pressure device from a base64 file of a binary-serialized dictionary. It polls them
 * on background threads, either by talking to each device locally or by fetching a live-data list
 * from a service. Readings land on the two device records, or in LiveData in server mode, and each
 * poll broadcasts ENVIRONMENTINFO_UPDATE_MESSAGE. The public getters, string formatters and alarm
 * checks read that stored state and compare it with the limits in GlobalParam. The constructor
 * loads the configuration, Start launches the threads, and Stop sets a shared flag and waits
 * before aborting. Saving a new configuration always stops, rewrites, reloads and then restarts
 * the service.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces.Environment;
using Cal2.ServiceRef;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cal2.ServiceRef.EnvironmentDeviceServiceReference;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Core.Interfaces;
using Cal2.Core.Services;

namespace Cal2.DataAccess
{
    /// <summary>
    /// The polling threads write readings straight onto the two device record objects, and the
    /// UI-facing getters read those same objects. Only the LiveData clear in Stop is taken under
    /// _Lock.
    /// </summary>
    public class MyEnvironmentMonitorService
    {
        /// <summary>
        /// 1 * 60 * 1000 = 60000 ms, so the server-mode loop waits one minute between fetches after
        /// the first one.
        /// </summary>
        public const int READ_ENVIRONMENTDATA_DELAY = 1 * 60 * 1000;    
        public const int DATA_EXPIRED_SECONDS = 5;

        private static MyEnvironmentMonitorService _Instance;
        /// <summary>
        /// The instance is created lazily on the first get, and its constructor reads the
        /// configuration file, so that first access also does file I/O.
        /// </summary>
        public static MyEnvironmentMonitorService Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new MyEnvironmentMonitorService();

                return _Instance;
            }
        }

        /// <summary>
        /// In server mode the polling thread replaces the whole list after each non-empty fetch.
        /// Stop clears it, and the per-device getters search it by DeviceID.
        /// </summary>
        public List<EnvironmentDeviceLiveData> LiveData { get; private set; }

        /// <summary>
        /// In local mode a present TH pair or a present pressure reading is enough. In server mode
        /// the answer is the flag kept by the server polling loop.
        /// </summary>
        public bool IsValidEnvironmentData
        {
            get
            {
                if (IsLocal)
                {
                    return IsTemperatureHumidityValid || IsBarometricPressureValid;
                }
                else
                    return IsServerValidEnvironmentData;
            }
        }

        public string TemperatureAlarmMessage
        {
            get
            {
                // Example: limits 18 and 28 with unit text °C produce "<localized
                // text>:18°C≤T≤28°C". The limits are printed as stored and are not converted.
                return string.Format("{3}:{0}{2}≤T≤{1}{2}",
                                    GlobalParam.Instance.MyEnvironmentMonitorParameter.DownLimitTemperature, GlobalParam.Instance.MyEnvironmentMonitorParameter.UpLimitTemperature, GlobalParam.Instance.MyEnvironmentMonitorParameter.TemperatureUnit,
                                    LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_TEMPERATUREALARM_OVERRANGE"));
            }
        }

        public string HumidityAlarmMessage
        {
            get
            {
                // Built the same way as the temperature message, with H in place of T and the
                // humidity limits and unit.
                return string.Format("{3}:{0}{2}≤H≤{1}{2}",
                                    GlobalParam.Instance.MyEnvironmentMonitorParameter.DownLimitHumidity, GlobalParam.Instance.MyEnvironmentMonitorParameter.UpLimitHumidity, GlobalParam.Instance.MyEnvironmentMonitorParameter.HumidityUnit,
                                    LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_HUMIDITYALARM_OVERRANGE"));
            }
        }

        private EnvironmentDeviceInfo _MyHygrothermograph;
        /// <summary>
        /// Set from the TAndH entry of the configuration file. It is null when that entry is
        /// missing or has no DeviceModelObject. Its decimal-digit settings also drive the TH string
        /// formatting.
        /// </summary>
        public EnvironmentDeviceInfo MyHygrothermograph
        {
            get { return _MyHygrothermograph; }
            private set { _MyHygrothermograph = value; }
        }

        private EnvironmentDeviceInfo _MyBarometricPressureGauge;
        /// <summary>
        /// Set from the BP entry of the configuration file, under the same null rule as the
        /// hygrothermograph. Its BarometricDecimalDigits drive all pressure formatting.
        /// </summary>
        public EnvironmentDeviceInfo MyBarometricPressureGauge
        {
            get { return _MyBarometricPressureGauge; }
            private set { _MyBarometricPressureGauge = value; }
        }

        public string EmptyStringValue
        {
            // Placeholder returned by every string getter when a value is empty or a lookup fails.
            get { return "---"; }
        }

        /// <summary>
        /// Runs either the local loop for the hygrothermograph record or the server fetch loop. The
        /// BP thread below is created only for a separate local pressure device.
        /// </summary>
        Thread environmentServiceThread = null;
        Thread environmentServiceThreadBP = null;
        /// <summary>
        /// Created on the first server fetch and then reused for every later fetch.
        /// </summary>
        private EnvironmentDeviceServiceHelper envServiceClient = null;
        /// <summary>
        /// Read once when the instance is built. The save path asks Cal2FileSystem for the path
        /// again instead of using this field.
        /// </summary>
        private readonly string EnvironmentDeviceConfigFile = Cal2FileSystem.Instance.MyEnvironmentDeviceConfigFile;
        /// <summary>
        /// Shared stop flag for the local loops. Start clears it before launching a thread and Stop
        /// sets it; the server loop does not read it.
        /// </summary>
        private bool IsStopReadValue = false;
        /// <summary>
        /// Resolved once when the instance is built and used by SendMessage. The server loop
        /// resolves its own copy.
        /// </summary>
        private readonly IMessageMediator MessageMediator = ServiceLocator.Instance.Resolve<IMessageMediator>();
        private readonly object _Lock = new object();
        /// <summary>
        /// Starts as true. It selects device polling or server polling in Start, in
        /// IsValidEnvironmentData and in the two averaging getters.
        /// </summary>
        private bool IsLocal = true;
        /// <summary>
        /// Becomes true after any non-empty server fetch. It becomes false only after a long run of
        /// empty fetches (see the loop).
        /// </summary>
        private bool IsServerValidEnvironmentData = false;

        private MyEnvironmentMonitorService()
        {
            // Loads the two device records so that the Enabled and Valid properties work before
            // Start is called.
            LoadMyEnvironmentDevice();
        }

        public bool MyHygrothermographEnabled
        {
            // Comparing against true turns a null record into false rather than null.
            get { return MyHygrothermograph?.IsEnable == true; }
        }

        public bool MyBarometricPressureGaugeEnabled
        {
            get { return MyBarometricPressureGauge?.IsEnable == true; }
        }

        /// <summary>
        /// Both values must be non-empty. With a null record each side is null, null == false is
        /// false, and the property is false.
        /// </summary>
        public bool IsTemperatureHumidityValid
        {
            get
            {
                return MyHygrothermograph?.RealTemperature.IsEmpty() == false && MyHygrothermograph?.RealHumidity.IsEmpty() == false;
            }
        }

        public bool IsBarometricPressureValid
        {            
            get
            {
                // When both records share a DeviceID, one combined device writes pressure into the
                // hygrothermograph record and no BP thread runs, so pressure is read from there.
                // If both records are null, the IDs compare equal and the result is false.
                if (MyBarometricPressureGauge?.DeviceID == MyHygrothermograph?.DeviceID)
                {
                    return MyHygrothermograph?.RealBarometricPressure.IsEmpty() == false;
                }
                else
                    return MyBarometricPressureGauge?.RealBarometricPressure.IsEmpty() == false;
            }
        }

        public void Start()
        {
            // Returns early while either thread is still running, so calling Start twice does not
            // start duplicate pollers.
            if (IsReadValueThreadAlive())
            {
                return;
            }

            if (IsLocal)
            {
                var readTemperatureAndHumidity = MyHygrothermograph != null && MyHygrothermograph.IsEnable;
                var readBarometricPressure = MyBarometricPressureGauge != null && MyBarometricPressureGauge.IsEnable;

                // A shared device requires both records to be enabled and to have the same
                // DeviceID. That one device is then polled only by the first thread.
                var sameDevice = readTemperatureAndHumidity && readBarometricPressure && MyHygrothermograph.DeviceID == MyBarometricPressureGauge.DeviceID;

                if (readTemperatureAndHumidity)
                {
                    environmentServiceThread = new Thread(new ParameterizedThreadStart(GetRealEnvironmentInfoLocal));
                    environmentServiceThread.Name = "environmentServiceThread";
                    environmentServiceThread.IsBackground = true;
                    IsStopReadValue = false;
                    // Clears the old readings, the failure count, the last collect time and
                    // CommInstance. The cleared CommInstance makes the loop rebuild the device
                    // object on each Start.
                    InitializationEnvironmentDevice(MyHygrothermograph);
                    environmentServiceThread.Start(MyHygrothermograph);
                }

                // A second thread is started only for a pressure gauge that is enabled and is a
                // separate device.
                if (readBarometricPressure && !sameDevice)
                {
                    environmentServiceThreadBP = new Thread(new ParameterizedThreadStart(GetRealEnvironmentInfoLocal));
                    environmentServiceThreadBP.Name = "environmentServiceThreadBP";
                    environmentServiceThreadBP.IsBackground = true;
                    IsStopReadValue = false;                    
                    InitializationEnvironmentDevice(MyBarometricPressureGauge);
                    environmentServiceThreadBP.Start(MyBarometricPressureGauge);
                }
            }
            else
            {
                // Server mode runs one thread with no parameter and does not reset any device
                // record.
                environmentServiceThread = new Thread(new ThreadStart(GetRealEnvironmentInfo));
                environmentServiceThread.Name = "environmentServiceThread";
                environmentServiceThread.IsBackground = true;
                environmentServiceThread.Start();
            }
        }

        //停止取資料
        public void Stop()
        {
            // After the flag is set, local loops exit at their next check, which comes within
            // about one to three seconds of sleeping. The server loop never reads the flag, so it
            // only ends through Abort.
            try
            {
                IsStopReadValue = true;
                bool isAlive = true;
                // Deadline of 10 seconds from now. The loop below re-checks thread liveness
                // repeatedly without sleeping.
                DateTime dtEnd = DateTime.Now + TimeSpan.FromSeconds(10);

                //停止等待10秒
                while (DateTime.Now <= dtEnd)
                {
                    // Each pass asks whether either thread is still alive and leaves the wait as
                    // soon as neither is.
                    isAlive = IsReadValueThreadAlive();
                    if (!isAlive)
                    {
                        //線程已正常停止
                        break;
                    }
                }
                // Reached with isAlive still true only when the 10-second deadline passed, and
                // then both threads are aborted.
                if (isAlive)
                {
                    //線程仍存活,中斷線程
                    environmentServiceThread?.Abort();
                    environmentServiceThreadBP?.Abort();
                }
                // Only LiveData is cleared here. The device records keep their last readings until
                // the next Start resets them, and every exception in Stop is swallowed.
                lock (_Lock)
                {
                    LiveData?.Clear();
                }
            }
            catch
            { }
        }

        public void ReStart()
        {
            // Start does nothing while a thread is still alive, so the restart depends on Stop
            // having ended both threads first.
            Stop();
            Start();
        }

        /// <summary>
        /// Server polling loop. It fetches immediately, then once per READ_ENVIRONMENTDATA_DELAY,
        /// and runs until the thread is aborted.
        /// </summary>
        private void GetRealEnvironmentInfo()
        {
            int failedCount = 0; //n 筆讀取失敗
            var messageMediator = ServiceLocator.Instance.Resolve<IMessageMediator>();
            bool firstCollect = true;
            while (true)
            {
                try
                {
                    // firstCollect turns false only after the client exists. If creating the
                    // client throws, the next pass retries without the one-minute sleep.
                    if (!firstCollect)
                        Thread.Sleep(READ_ENVIRONMENTDATA_DELAY);

                    if (envServiceClient == null)
                        envServiceClient = new EnvironmentDeviceServiceHelper(@"http://localhost:8600");

                    firstCollect = false;
                    var list = envServiceClient.GetAllEnvironmentLiveData();
                    // A non-empty list is treated as success: the failure count resets, the whole
                    // list replaces LiveData, and a valid-data message goes out.
                    if (list != null && list.Count > 0)
                    {
                        failedCount = 0;
                        LiveData = list;
                        //已取得環境資料
                        IsServerValidEnvironmentData = true;

                        if (messageMediator != null)
                            messageMediator.SendMessage<EnvironmentInfoUpdateMessage>("ENVIRONMENTINFO_UPDATE_MESSAGE", new EnvironmentInfoUpdateMessage(true));
                    }
                    else
                    {
                        //是否正確連線到server?
                        if (failedCount++ > 5)
                        {
                            //通訊協調元不回應或伺服端服務未啟動 , 無法得知設備狀態
                            IsServerValidEnvironmentData = false;

                            // The post-increment compares the old count. Counts 0 through 5 pass,
                            // so the invalid message first fires on the seventh straight empty
                            // fetch and then on every later empty fetch.
                            if (messageMediator != null)
                                messageMediator.SendMessage<EnvironmentInfoUpdateMessage>("ENVIRONMENTINFO_UPDATE_MESSAGE", new EnvironmentInfoUpdateMessage(false));
                        }
                        // Skips the debug line below, so that line is reached only after a
                        // non-empty fetch.
                        continue;
                    }

                    Cal2Logger.Instance.Debug("GetRealEnvironmentInfo:" + ((list != null && list.Count > 0) ? "1" : "0"));
                }
                catch
                {
                    // Exceptions add to the same counter but send nothing. The next empty fetch
                    // may then cross the threshold sooner.
                    failedCount++;
                }
            }
        }

        private void GetRealEnvironmentInfoLocal(object parameter)
        {
            // Local loop for one device record. The parameter is the EnvironmentDeviceInfo that
            // Start passed, and all readings are written back onto it.
            EnvironmentDeviceInfo environmentDeviceInfo = (EnvironmentDeviceInfo)parameter;
            try
            {
                // Without communication XML the thread ends at once. The record keeps the empty
                // values that InitializationEnvironmentDevice set.
                if (string.IsNullOrEmpty(environmentDeviceInfo.CommConfigXML))
                {
                    environmentDeviceInfo.CommInstance = null;
                    return;
                }

                // The device object is built only when CommInstance is null, which is once per
                // Start because Start clears it.
                if (environmentDeviceInfo.CommInstance == null)
                {
                    environmentDeviceInfo.CurrentCommunicationConfig = Cal2.Device.Communications.CommunicationConfiguration.LoadConfig(environmentDeviceInfo.CommConfigXML);
                    environmentDeviceInfo.CommInstance = null;
                    if (environmentDeviceInfo.CurrentCommunicationConfig != null)
                    {
                        // The concrete device class comes from the model's AssemblyType string.
                        // The as-cast below leaves CommInstance null if that type does not
                        // implement IEnvironmentDevice.
                        Type deviceType = Type.GetType(environmentDeviceInfo.DeviceModelObject.AssemblyType);
                        if (deviceType != null)
                        {
                            //可能會有錯誤,但不影響執行
                            environmentDeviceInfo.CommInstance = Activator.CreateInstance(deviceType) as IEnvironmentDevice;
                            // A network device is set up from the platform URL and key instead of
                            // the communication config. UsingPoint is used when set, otherwise the
                            // serial number.
                            INetworkEnvironmentDevice networkEnvironmentDevice = environmentDeviceInfo.CommInstance as INetworkEnvironmentDevice;
                            if (networkEnvironmentDevice != null)
                            {
                                networkEnvironmentDevice.PlatformUrl = environmentDeviceInfo.PlatformUrl;
                                networkEnvironmentDevice.PlatformKey = environmentDeviceInfo.PlatformKey;
                                if (!string.IsNullOrEmpty(environmentDeviceInfo.UsingPoint))
                                {
                                    networkEnvironmentDevice.UsingPoint = environmentDeviceInfo.UsingPoint;
                                }
                                else
                                {
                                    networkEnvironmentDevice.UsingDevice = environmentDeviceInfo.SerialNumber;
                                }
                            }
                            else
                            {
                                // Non-network devices get the communication configuration that was
                                // loaded above.
                                environmentDeviceInfo.CommInstance.InitializeCommunication(environmentDeviceInfo.CurrentCommunicationConfig);
                            }
                        }
                    }
                }

                // The flag is checked once per pass here and again just before Open, so Stop takes
                // effect between reads.
                while (!IsStopReadValue)
                {
                    try
                    {
                        //相隔multi-collect間隔才讀取
                        if (environmentDeviceInfo.LastestCollectDateTime != null)
                        {
                            // Pacing is skipped when LastestCollectDateTime is null, that is on
                            // the first read and after a failed read, so those reads happen at
                            // once.
                            if (environmentDeviceInfo.CommInstance is INetworkEnvironmentDevice networkEnvironmentDevice1 &&
                                networkEnvironmentDevice1.CollectionInterval != null && environmentDeviceInfo.DataUtcDateTime != null)
                            {
                                // Interval clamping, for example: 5 becomes 10 and then 20
                                // seconds; 30 becomes 40; 60 becomes 70; 120 becomes 180. Ages are
                                // measured from the device's DataUtcDateTime.
                                int collectionInterval = networkEnvironmentDevice1.CollectionInterval.Value <= 10 ? 10 : networkEnvironmentDevice1.CollectionInterval.Value;
                                collectionInterval = collectionInterval > 60 ? collectionInterval + 60 : collectionInterval + 10;
                                if ((DateTime.Now - environmentDeviceInfo.DataUtcDateTime.Value).TotalSeconds < collectionInterval)
                                {
                                    // Re-checks every second until the data is old enough, which
                                    // also lets Stop take effect within about a second.
                                    Thread.Sleep(1000);
                                    continue;
                                }
                            }
                            else
                            {
                                //相隔預設間隔才讀取
                                if ((DateTime.Now - environmentDeviceInfo.LastestCollectDateTime.Value).TotalSeconds < environmentDeviceInfo.CollectionInterval)
                                {
                                    // Other devices are paced by the record's own
                                    // CollectionInterval in seconds, re-checked every two seconds.
                                    Thread.Sleep(2000);
                                    continue;
                                }
                            }
                        }

                        // Adds a three-second back-off before any retry that follows a failure.
                        if (environmentDeviceInfo.CollectFailedCount > 0)
                        {
                            Thread.Sleep(3000);
                        }

                        // A network device reporting a delay interval above 2 gets a further
                        // three-second wait before the read.
                        if (environmentDeviceInfo.CommInstance is INetworkEnvironmentDevice networkEnvironmentDevice &&
                            networkEnvironmentDevice.GetDelayInterval() > 2)
                        {
                            Thread.Sleep(3000);
                        }

                        // Values start empty, so a failed Open or a failed read stores empties on
                        // the record and counts as a failure.
                        bool result = false;
                        Temperature temperature = Temperature.Empty;
                        Humidity humidity = Humidity.Empty;
                        Pressure barometricPressure = Pressure.Empty;
                        if (!IsStopReadValue && environmentDeviceInfo.CommInstance.Open())
                        {
                            // The TH interface is tested first. A device that also implements
                            // ITHBPGauge returns all three values in one call; otherwise pressure
                            // stays empty.
                            if (environmentDeviceInfo.CommInstance is IHygrothermogroph)
                            {
                                bool getTHResult = false;
                                if (environmentDeviceInfo.CommInstance is ITHBPGauge)
                                {
                                    //TH and BP
                                    getTHResult = (environmentDeviceInfo.CommInstance as ITHBPGauge).GetTHBPData(out temperature, out humidity, out barometricPressure);
                                }
                                else
                                {
                                    //TH
                                    getTHResult = (environmentDeviceInfo.CommInstance as IHygrothermogroph).GetTemperatureHumidityData(out temperature, out humidity);
                                }

                                if (getTHResult)
                                {
                                    // If the configured temperature unit parses to unknown, the TH
                                    // pair is discarded. getTHResult is still true, so this pass
                                    // counts as a success.
                                    Unit tu = TemperatureUnit.Parse(environmentDeviceInfo.TemperatureUnit);
                                    if (tu != Unit.unknown)
                                    {
                                        // The device value is converted into the configured unit,
                                        // then the correction is added and the result rounded (see
                                        // CorrectReadValue).
                                        Temperature destTemperature = Temperature.ConvertTo(temperature, TemperatureUnit.Parse(environmentDeviceInfo.TemperatureUnit));
                                        double resultTemperature = CorrectReadValue(destTemperature.Value, environmentDeviceInfo.TemperatureCorrection, environmentDeviceInfo.TemperatureDecimalDigits);
                                        // Humidity gets its correction and rounding without any
                                        // unit conversion.
                                        double resultHumidity = CorrectReadValue(humidity.Value, environmentDeviceInfo.HumidityCorrection, environmentDeviceInfo.HumidityDecimalDigits);

                                        //更新環境溫濕度資料
                                        temperature = Temperature.Parse(resultTemperature, environmentDeviceInfo.TemperatureUnit);
                                        humidity = new Humidity(resultHumidity);
                                    }
                                    else
                                    {
                                        temperature = Temperature.Empty;
                                        humidity = Humidity.Empty;
                                    }

                                    // Only a present, positive pressure is kept. Its absence does
                                    // not change this pass's result, which comes from the TH read
                                    // alone.
                                    if (!barometricPressure.IsEmpty() && barometricPressure.Value > 0)
                                    {
                                        Pressure destBarometricPressure = Pressure.ConvertTo(barometricPressure, PressureUnit.Parse(environmentDeviceInfo.AtmosphereUnit));
                                        double resultBarometricPressure = CorrectReadValue(destBarometricPressure.Value, environmentDeviceInfo.BarometricCorrection, environmentDeviceInfo.BarometricDecimalDigits);

                                        //更新大氣壓力
                                        barometricPressure = Pressure.Parse(resultBarometricPressure, environmentDeviceInfo.AtmosphereUnit);
                                    }
                                    else
                                    {
                                        barometricPressure = Pressure.Empty;
                                    }
                                }
                                // For TH devices, success depends only on the TH read, even when
                                // pressure came back empty.
                                result = getTHResult;
                            }
                            else if (environmentDeviceInfo.CommInstance is IBarometricPressureGauge)
                            {
                                //BP
                                if ((environmentDeviceInfo.CommInstance as IBarometricPressureGauge).GetBarometricPressure(out barometricPressure))
                                {
                                    // A pressure-only device succeeds only when the reading is
                                    // present and above zero. A zero or negative value leaves the
                                    // result false.
                                    if (!barometricPressure.IsEmpty() && barometricPressure.Value > 0)
                                    {
                                        Pressure destBarometricPressure = Pressure.ConvertTo(barometricPressure, PressureUnit.Parse(environmentDeviceInfo.AtmosphereUnit));
                                        double resultBarometricPressure = CorrectReadValue(destBarometricPressure.Value, environmentDeviceInfo.BarometricCorrection, environmentDeviceInfo.BarometricDecimalDigits);

                                        //更新大氣壓力
                                        barometricPressure = Pressure.Parse(resultBarometricPressure, environmentDeviceInfo.AtmosphereUnit);

                                        result = true;
                                    }
                                    else
                                    {
                                        barometricPressure = Pressure.Empty;
                                    }
                                }
                            }
                        }

                        // These writes happen on every pass that does not throw, so readers see
                        // empties right after a failed read.
                        environmentDeviceInfo.RealTemperature = temperature;
                        environmentDeviceInfo.RealHumidity = humidity;
                        environmentDeviceInfo.RealBarometricPressure = barometricPressure;

                        // Success resets the failure count and stamps the time used for pacing.
                        // Failure clears the stamp, so the next attempt is governed only by the
                        // three-second back-off.
                        if (result)
                        {
                            environmentDeviceInfo.CollectFailedCount = 0;
                            environmentDeviceInfo.LastestCollectDateTime = DateTime.Now;
                        }
                        else
                        {
                            environmentDeviceInfo.CollectFailedCount++;
                            environmentDeviceInfo.LastestCollectDateTime = null;
                        }
                        
                        // A message goes out on every attempt, successful or not.
                        SendMessage(result);
                    }
                    catch
                    {
                        // An exception marks the pass as failed and blanks the readings.
                        // LastestCollectDateTime is not cleared here, so pacing still runs from
                        // the last success.
                        environmentDeviceInfo.CollectFailedCount++;
                        environmentDeviceInfo.RealTemperature = Temperature.Empty;
                        environmentDeviceInfo.RealHumidity = Humidity.Empty;
                        environmentDeviceInfo.RealBarometricPressure = Pressure.Empty;

                        SendMessage(false);
                    }
                    finally
                    {
                        try
                        {
                            // The device is closed after every attempt, including ones where Open
                            // failed, and any error from Close is ignored. Each read therefore
                            // opens and closes the connection.
                            environmentDeviceInfo.CommInstance.Close();
                        }
                        catch
                        {}
                    }
                }
            }
            catch(Exception ex)
            {
                // Catches failures in the setup before the loop, such as loading the config or
                // creating the device. The thread ends after logging.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private bool IsReadValueThreadAlive()
        {
            // The thread fields keep their last objects after the threads finish, so this checks
            // actual liveness rather than null.
            return environmentServiceThread?.IsAlive == true || environmentServiceThreadBP?.IsAlive == true;
        }

        private void InitializationEnvironmentDevice(EnvironmentDeviceInfo environmentDeviceInfo)
        {
            // A null record is ignored. Otherwise the readings, the failure count, the device
            // object and the last collect time all return to their starting state.
            if (environmentDeviceInfo != null)
            {
                environmentDeviceInfo.RealTemperature = Temperature.Empty;
                environmentDeviceInfo.RealHumidity = Humidity.Empty;
                environmentDeviceInfo.RealBarometricPressure = Pressure.Empty;
                environmentDeviceInfo.CollectFailedCount = 0;
                environmentDeviceInfo.CommInstance = null;
                environmentDeviceInfo.LastestCollectDateTime = null;
            }
        }

        /// <summary>
        /// 更正量測環境數據
        /// </summary>
        /// <param name="readValue">量測值</param>
        /// <param name="correctionValue">校正值</param>
        /// <param name="decimalDigits">小數位數</param>
        /// <returns></returns>
        private double CorrectReadValue(double readValue, double correctionValue, Int16 decimalDigits)
        {
            // Adds the correction and rounds to the given number of digits. Example: reading 23.46
            // with correction -0.3 and 1 digit passes 23.16 and 1 to
            // DecimalDigitsRound.RoundDouble.
            return DecimalDigitsRound.RoundDouble(readValue + correctionValue, decimalDigits);
        }


        #region --Get LiveData 相關 methds

        private void SendMessage(bool validData = true, bool environmentDeviceEnabled = true)
        {
            // With the default arguments the message carries valid data from an enabled device.
            // Only SaveMyEnvironmentDevice sends the enabled flag as false.
            if (MessageMediator != null)
                MessageMediator.SendMessage<EnvironmentInfoUpdateMessage>("ENVIRONMENTINFO_UPDATE_MESSAGE", new EnvironmentInfoUpdateMessage(validData, environmentDeviceEnabled));
        }

        public Pressure GetBarometricPressureLiveData()
        {
            // Local mode reads stored readings only; no device I/O happens here.
            if (IsLocal)
            {
                if (MyBarometricPressureGauge == null)
                {
                    return Pressure.Empty;
                }
                else if (MyBarometricPressureGauge?.DeviceID == MyHygrothermograph?.DeviceID)
                {
                    return MyHygrothermograph.RealBarometricPressure;
                }
                else
                    return MyBarometricPressureGauge.RealBarometricPressure;
            }
            else
            {
                // Server mode averages over the pressure device IDs configured in GlobalParam that
                // are present in the latest LiveData.
                if (LiveData == null || LiveData.Count == 0)
                    return Pressure.Empty;

                var gBarometricPressureDeviceIDList = GlobalParam.Instance.MyEnvironmentMonitorParameter.MyBarometricPressureDeviceIDList;
                if (gBarometricPressureDeviceIDList == null || gBarometricPressureDeviceIDList.Count == 0)
                    return Pressure.Empty;

                Pressure result = Pressure.Empty;
                int foundCount = 0;
                for (int i = 0; i < gBarometricPressureDeviceIDList.Count; i++)
                {
                    // Uses the first LiveData entry with a matching ID. The first match seeds the
                    // sum and later matches are added with the Pressure operator, so the result's
                    // unit is the one the sum carries.
                    var liveData = LiveData.FirstOrDefault(t => t.DeviceID == gBarometricPressureDeviceIDList[i]);
                    if (liveData == null)
                        continue;

                    var pressure = new Pressure(liveData.BarometricPressureValue, PressureUnit.Parse(liveData.BarometricPressureUnit));
                    foundCount++;
                    if (result.IsEmpty())
                        result = pressure;
                    else result = (Pressure)(result + pressure);
                }

                // Divides by how many configured device IDs were found in LiveData. Example: two
                // IDs, one found at 1013 hPa, gives 1013. None found divides an empty pressure.
                return new Pressure(result.Value / Math.Max(foundCount, 1), result.Unit);
            }
        }

        public string GetBarometricPressureLiveDataString(bool withUnit = true)
        {
            // Decimal places come from the gauge record. Example: 2 digits gives format F2, so
            // 1013.2 prints as 1013.20 followed by the unit text when withUnit is true.
            Pressure barometricPressure = GetBarometricPressureLiveData();
            if (barometricPressure.IsEmpty())
                return EmptyStringValue;

            return barometricPressure.Value.ToString(string.Format("F{0}", MyBarometricPressureGauge.BarometricDecimalDigits)) +
                                                                    (withUnit ? barometricPressure.Unit.Display : string.Empty);
        }

        public Pressure GetBarometricPressureLiveData(string deviceID)
        {
            // Looks only at server LiveData, whatever the mode.
            if (LiveData == null || LiveData.Count == 0)
                return Pressure.Empty;

            var liveData = LiveData.FirstOrDefault(t => t.DeviceID == deviceID);
            // A missing entry and a non-positive value both return Empty, which the string
            // overload turns into the placeholder.
            if (liveData == null || liveData.BarometricPressureValue <= 0)
            {
                return Pressure.Empty;
            }

            // The value keeps the unit reported by the live entry and is not converted.
            var destBarometricPressure = new Pressure(liveData.BarometricPressureValue, PressureUnit.Parse(liveData.BarometricPressureUnit));

            return destBarometricPressure;
        }

        public string GetBarometricPressureLiveDataString(string deviceID)
        {
            // Unlike the parameterless overload, the unit text is always appended.
            Pressure barometricPressure = GetBarometricPressureLiveData(deviceID);

            if (barometricPressure.IsEmpty())
                return EmptyStringValue;

            return barometricPressure.Value.ToString(string.Format("F{0}", MyBarometricPressureGauge.BarometricDecimalDigits)) + barometricPressure.Unit.Display;
        }

        public string GetLastDataUtcDateTimeString()
        {
            // Returns a value only when the hygrothermograph's device object is a network device
            // that has reported a data timestamp; otherwise null.
            if (MyHygrothermograph != null &&
               MyHygrothermograph.CommInstance is INetworkEnvironmentDevice networkEnvironmentDevice &&
               networkEnvironmentDevice.DataUtcDateTime != null)
            {
                // Formatted with the default DateTime.ToString, so the text follows the current
                // culture.
                return networkEnvironmentDevice.DataUtcDateTime.Value.ToString();
            }
            return null;
        }

        public bool GetTemperatureHumidityLiveData(out Temperature temperature, out Humidity humidity)
        {
            // Local mode always returns true. Callers must check the out values for emptiness
            // instead of relying on the return.
            if (IsLocal)
            {
                if (MyHygrothermograph == null)
                {
                    // With no hygrothermograph record, default-constructed values are returned
                    // rather than the Empty values used elsewhere.
                    temperature = new Temperature();
                    humidity = new Humidity();
                }
                else
                {
                    temperature = MyHygrothermograph.RealTemperature;
                    humidity = MyHygrothermograph.RealHumidity;
                }

                return true;
            }
            else
            {
                // In server mode false means only that there is no LiveData or no configured ID
                // list. It stays true when none of the configured IDs is found, with both outs
                // left Empty.
                temperature = Temperature.Empty;
                humidity = Humidity.Empty;
                if (LiveData == null || LiveData.Count == 0)
                    return false;

                var gTemperatureHumidityDeviceIDList = GlobalParam.Instance.MyEnvironmentMonitorParameter.MyTemperatureHumidityDeviceIDList;
                if (gTemperatureHumidityDeviceIDList == null || gTemperatureHumidityDeviceIDList.Count == 0)
                    return false;

                Temperature resultTemperature = Temperature.Empty;
                Humidity resultHumidity = Humidity.Empty;
                int foundCount = 0;
                for (int i = 0; i < gTemperatureHumidityDeviceIDList.Count; i++)
                {
                    var liveData = LiveData.FirstOrDefault(t => t.DeviceID == gTemperatureHumidityDeviceIDList[i]);
                    if (liveData == null)
                        continue;

                    // Temperatures are summed with the Temperature operator in the unit of the
                    // first match. Example: matches at 22 and 24 give a sum of 46 and foundCount
                    // 2, so the result is 23.
                    var t1 = new Temperature(liveData.Temperature, TemperatureUnit.Parse(liveData.TempertureUnit));
                    foundCount++;
                    if (resultTemperature.IsEmpty())
                        resultTemperature = t1;
                    else resultTemperature = (Temperature)(resultTemperature + t1);

                    // Humidity is summed in the same pass, so it is averaged over the same
                    // foundCount.
                    var t2 = new Humidity(liveData.Humidity);
                    if (resultHumidity.IsEmpty())
                        resultHumidity = t2;
                    else resultHumidity = (Humidity)(resultHumidity + t2);
                }

                if (!resultTemperature.IsEmpty())
                    temperature = new Temperature(resultTemperature.Value / foundCount, resultTemperature.Unit);

                if (!resultHumidity.IsEmpty())
                    humidity = new Humidity(resultHumidity.Value / foundCount);

                return true;
            }
        }

        public bool GetTemperatureHumidityLiveData(string deviceID, out Temperature temperature, out Humidity humidity)
        {
            // Both outs are Empty whenever this returns false.
            temperature = Temperature.Empty;
            humidity = Humidity.Empty;
            if (LiveData == null || LiveData.Count == 0)
                return false;

            var liveData = LiveData.FirstOrDefault(t => t.DeviceID == deviceID);
            if (liveData == null)
            {
                return false;
            }

            // The value is taken as reported, in its own unit, with no correction or rounding.
            temperature = new Temperature(liveData.Temperature, TemperatureUnit.Parse(liveData.TempertureUnit));
            humidity = new Humidity(liveData.Humidity);

            return true;
        }

        public bool GetTemperatureHumidityLiveDataString(out string temperature, out string humidity, bool withUnit = true)
        {
            // Both strings default to the placeholder, and each stays so when its own value is
            // empty even if the method returns true.
            temperature = humidity = EmptyStringValue;
            Temperature tempValue;
            Humidity humValue;
            if (!GetTemperatureHumidityLiveData(out tempValue, out humValue))
                return false;

            // Decimal places come from the hygrothermograph record, e.g. 1 digit turns 23.16 into
            // 23.2 via the F1 format.
            if (!tempValue.IsEmpty())
                temperature = tempValue.Value.ToString(string.Format("F{0}", MyHygrothermograph.TemperatureDecimalDigits)) + (withUnit ? tempValue.Unit.Display : string.Empty);
            if (!humValue.IsEmpty())
                humidity = humValue.Value.ToString(string.Format("F{0}", MyHygrothermograph.HumidityDecimalDigits)) + (withUnit ? humValue.Unit.Display : string.Empty);           

            return true;
        }

        public bool GetTemperatureHumidityLiveDataString(string deviceID, out string temperature, out string humidity)
        {
            // Same as the averaging overload, but for one LiveData entry and always with unit
            // text.
            temperature = humidity = EmptyStringValue;
            Temperature tempValue;
            Humidity humValue;
            if (!GetTemperatureHumidityLiveData(deviceID, out tempValue, out humValue))
                return false;

            if (!tempValue.IsEmpty())
                temperature = tempValue.Value.ToString(string.Format("F{0}", MyHygrothermograph.TemperatureDecimalDigits)) + tempValue.Unit.Display;
            if (!humValue.IsEmpty())
                humidity = humValue.Value.ToString(string.Format("F{0}", MyHygrothermograph.HumidityDecimalDigits)) + humValue.Unit.Display;

            return true;
        }

        public DateTime? GetLiveDataCollectTime(string deviceID)
        {
            // Returns the collect time stored in the server entry for that device, or null when
            // there is no data or no matching entry.
            if (LiveData == null || LiveData.Count == 0)
                return null;

            var liveData = LiveData.FirstOrDefault(t => t.DeviceID == deviceID);
            if (liveData == null)                            
                return null;

            return liveData.CollectTime;
        }

        #endregion

        /// <summary>
        /// 是否攝氏溫度超出警戒範圍內
        /// </summary>
        /// <returns></returns>
        public bool IsOverTemperatureAlarmRange()
        {
            // Requires the alarm switch and valid data. It then uses the averaged or local
            // temperature depending on mode.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyTemperatureAlarm || !IsValidEnvironmentData)
                return false;

            Temperature currTemperature;
            Humidity currHumidity;
            if (!GetTemperatureHumidityLiveData(out currTemperature, out currHumidity))
                return false;

            if (currTemperature.IsEmpty())
                return false;

            // The limits are built in the configured alarm unit, and the comparison relies on the
            // Temperature operators across units.
            var downTemperature = new Temperature(GlobalParam.Instance.MyEnvironmentMonitorParameter.DownLimitTemperature, TemperatureUnit.Parse(GlobalParam.Instance.MyEnvironmentMonitorParameter.TemperatureUnit));

            // The comparisons are strict. Example: limits 18 to 28 alarm at 17.9 or 28.1 but not
            // at exactly 18 or 28.
            if (downTemperature > currTemperature)
                return true;

            var upTemperature = new Temperature(GlobalParam.Instance.MyEnvironmentMonitorParameter.UpLimitTemperature, TemperatureUnit.Parse(GlobalParam.Instance.MyEnvironmentMonitorParameter.TemperatureUnit));

            if (upTemperature < currTemperature)
                return true;

            return false;
        }

        public bool IsOverTemperatureAlarmRange(string deviceID)
        {
            // The helpers called below repeat the alarm switch check and look up this one device
            // in LiveData.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyTemperatureAlarm || !IsValidEnvironmentData)
                return false;

            if (IsLessThanDownLimitTemperature(deviceID))
                return true;

            if (IsGreaterThanUpLimitTemperature(deviceID))
                return true;

            return false;
        }

        /// <summary>
        /// 是否攝氏溫度小於下限
        /// </summary>
        /// <returns></returns>
        public bool IsLessThanDownLimitTemperature(string deviceID)
        {
            // Unlike the range check above, this does not require IsValidEnvironmentData. It only
            // needs LiveData to hold the device.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyTemperatureAlarm)
                return false;
            
            if (LiveData == null || LiveData.Count == 0)
                return false;

            Temperature currTemperature;
            Humidity currHumidity;
            if (!GetTemperatureHumidityLiveData(deviceID, out currTemperature, out currHumidity))
                return false;

            if (currTemperature.IsEmpty())
                return false;

            var downTemperature = new Temperature(GlobalParam.Instance.MyEnvironmentMonitorParameter.DownLimitTemperature, TemperatureUnit.Parse(GlobalParam.Instance.MyEnvironmentMonitorParameter.TemperatureUnit));

            return downTemperature > currTemperature;
        }

        public bool IsLessThanDownLimitTemperature(Temperature currTemperature)
        {
            // Checks a temperature the caller already has, so it works in local mode and needs no
            // LiveData.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyTemperatureAlarm)
                return false;

            if (currTemperature.IsEmpty())
                return false;

            var downTemperature = new Temperature(GlobalParam.Instance.MyEnvironmentMonitorParameter.DownLimitTemperature, TemperatureUnit.Parse(GlobalParam.Instance.MyEnvironmentMonitorParameter.TemperatureUnit));

            return downTemperature > currTemperature;
        }

        /// <summary>
        /// 是否攝氏溫度大於上限
        /// </summary>
        /// <returns></returns>
        public bool IsGreaterThanUpLimitTemperature(string deviceID)
        {
            // Mirrors the lower-limit check, returning true only when the device's temperature is
            // strictly above the upper limit.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyTemperatureAlarm)
                return false;

            if (LiveData == null || LiveData.Count == 0)
                return false;

            Temperature currTemperature;
            Humidity currHumidity;
            if (!GetTemperatureHumidityLiveData(deviceID, out currTemperature, out currHumidity))
                return false;

            if (currTemperature.IsEmpty())
                return false;

            var upTemperature = new Temperature(GlobalParam.Instance.MyEnvironmentMonitorParameter.UpLimitTemperature, TemperatureUnit.Parse(GlobalParam.Instance.MyEnvironmentMonitorParameter.TemperatureUnit));

            return upTemperature < currTemperature;
        }

        public bool IsGreaterThanUpLimitTemperature(Temperature currTemperature)
        {
            // Strict comparison: a value equal to the upper limit does not alarm.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyTemperatureAlarm)
                return false;

            if (currTemperature.IsEmpty())
                return false;

            var upTemperature = new Temperature(GlobalParam.Instance.MyEnvironmentMonitorParameter.UpLimitTemperature, TemperatureUnit.Parse(GlobalParam.Instance.MyEnvironmentMonitorParameter.TemperatureUnit));

            return upTemperature < currTemperature;
        }

        /// <summary>
        /// 是否相對濕度超出警戒範圍內
        /// </summary>
        /// <returns></returns>
        public bool IsOverHumidityAlarmRange()
        {
            // The humidity alarm is turned on and off by the humidity alarm switch here. The
            // called checks then also require EnableMyHumidityAlarm.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyHumidityAlarm || !IsValidEnvironmentData)
                return false;

            // The temperature out value is unused here; only humidity is checked, against both
            // limits through the value overloads.
            Temperature currTemperature;
            Humidity currHumidity;
            if (!GetTemperatureHumidityLiveData(out currTemperature, out currHumidity))
                return false;

            if (currHumidity.IsEmpty())
                return false;

            if (IsLessThanDownLimitHumidity(currHumidity))
                return true;

            if (IsGreaterThanUpLimitHumidity(currHumidity))
                return true;

            return false;
        }

        public bool IsOverHumidityAlarmRange(string deviceID)
        {
            // Gated by the humidity alarm switch here as well as inside the called checks.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyHumidityAlarm || !IsValidEnvironmentData)
                return false;

            // Both helpers look up this device in LiveData, so in local mode with no LiveData this
            // returns false.
            if (IsLessThanDownLimitHumidity(deviceID))
                return true;

            if (IsGreaterThanUpLimitHumidity(deviceID))
                return true;

            return false;
        }

        /// <summary>
        /// 是否相對濕度小於下限
        /// </summary>
        /// <returns></returns>
        public bool IsLessThanDownLimitHumidity(string deviceID)
        {
            // Requires the humidity alarm switch and a LiveData entry for the device, then
            // compares strictly with the lower limit.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyHumidityAlarm)
                return false;

            if (LiveData == null || LiveData.Count == 0)
                return false;

            Temperature currTemperature;
            Humidity currHumidity;
            if (!GetTemperatureHumidityLiveData(deviceID, out currTemperature, out currHumidity))
                return false;

            if (currHumidity.IsEmpty())
                return false;

            // The humidity limits carry no unit; they are wrapped as Humidity values with the
            // default unit.
            var downHumidity = new Humidity(GlobalParam.Instance.MyEnvironmentMonitorParameter.DownLimitHumidity);

            return downHumidity > currHumidity;
        }

        public bool IsLessThanDownLimitHumidity(Humidity currHumidity)
        {
            // Works on a value the caller already holds, with the same strict comparison against
            // the lower limit.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyHumidityAlarm)
                return false;

            if (currHumidity.IsEmpty())
                return false;

            var downHumidity = new Humidity(GlobalParam.Instance.MyEnvironmentMonitorParameter.DownLimitHumidity);

            return downHumidity > currHumidity;
        }

        /// <summary>
        /// 是否相對濕度大於上限
        /// </summary>
        /// <returns></returns>
        public bool IsGreaterThanUpLimitHumidity(string deviceID)
        {
            // Returns true only when the device's humidity is strictly above the configured upper
            // limit.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyHumidityAlarm)
                return false;

            if (LiveData == null || LiveData.Count == 0)
                return false;

            Temperature currTemperature;
            Humidity currHumidity;
            if (!GetTemperatureHumidityLiveData(deviceID, out currTemperature, out currHumidity))
                return false;

            if (currHumidity.IsEmpty())
                return false;

            var upHumidity = new Humidity(GlobalParam.Instance.MyEnvironmentMonitorParameter.UpLimitHumidity);

            return upHumidity < currHumidity;
        }

        public bool IsGreaterThanUpLimitHumidity(Humidity currHumidity)
        {
            // Same as above for a value the caller already has; an empty value never alarms.
            if (!GlobalParam.Instance.MyEnvironmentMonitorParameter.EnableMyHumidityAlarm)
                return false;

            if (currHumidity.IsEmpty())
                return false;

            var upHumidity = new Humidity(GlobalParam.Instance.MyEnvironmentMonitorParameter.UpLimitHumidity);

            return upHumidity < currHumidity;
        }        

        private void LoadMyEnvironmentDevice()
        {
            Dictionary<byte, EnvironmentDeviceInfo> allEnvironmentDeviceInfos;
            // If the file is missing or unreadable, both records keep their current values instead
            // of being set to null.
            if (LoadEnvironmentDeviceFromConfigFile(out allEnvironmentDeviceInfos))
            {

                // The dictionary is keyed by the device type's byte ID. An entry without a
                // DeviceModelObject is treated as not configured.
                if (allEnvironmentDeviceInfos.ContainsKey(EnvironmentDeviceType.TAndH.ID) &&
                    allEnvironmentDeviceInfos[EnvironmentDeviceType.TAndH.ID].DeviceModelObject != null)
                {
                    MyHygrothermograph = allEnvironmentDeviceInfos[EnvironmentDeviceType.TAndH.ID];
                }
                else
                {
                    MyHygrothermograph = null;
                }

                if (allEnvironmentDeviceInfos.ContainsKey(EnvironmentDeviceType.BP.ID) &&
                    allEnvironmentDeviceInfos[EnvironmentDeviceType.BP.ID].DeviceModelObject != null)
                {
                    MyBarometricPressureGauge = allEnvironmentDeviceInfos[EnvironmentDeviceType.BP.ID];
                }
                else
                {
                    MyBarometricPressureGauge = null;
                }
            }
        }

        public bool UpdateMyEnvironmentDevice(Dictionary<byte, EnvironmentDeviceInfo> allEnvironmentDeviceInfos)
        {
            // An empty dictionary saves nothing, leaves the threads running and returns false.
            if (allEnvironmentDeviceInfos.Count > 0)
            {
                return SaveMyEnvironmentDevice(allEnvironmentDeviceInfos);
            }

            return false;
        }

        public bool RemoveMyEnvironmentDevice(EnvironmentDeviceType deviceType)
        {
            Dictionary<byte, EnvironmentDeviceInfo> allEnvironmentDeviceInfos;
            // Works on a fresh copy read from the file, not on the records in memory.
            if (LoadEnvironmentDeviceFromConfigFile(out allEnvironmentDeviceInfos))
            {
                if (allEnvironmentDeviceInfos.ContainsKey(deviceType.ID))
                {
                    // The ID is taken before removal so that other entries pointing at the same
                    // device can be found afterwards.
                    var toBeDeleteDeviceID = allEnvironmentDeviceInfos[deviceType.ID].DeviceID;
                    if (allEnvironmentDeviceInfos.Remove(deviceType.ID))
                    {
                        // ToList takes a copy first, so entries can be removed while looping over
                        // it. A combined device saved under both keys is removed from both.
                        var tobeDeletedArray = allEnvironmentDeviceInfos.Where(t => t.Value.DeviceID == toBeDeleteDeviceID).ToList();
                        foreach (var delItem in tobeDeletedArray)
                        {
                            allEnvironmentDeviceInfos.Remove(delItem.Key);
                        }

                        // Goes through the full save path, which stops, rewrites, reloads and
                        // restarts the polling threads.
                        return SaveMyEnvironmentDevice(allEnvironmentDeviceInfos);
                    }
                }
            }

            return false;
        }

        public bool LoadEnvironmentDeviceFromConfigFile(out Dictionary<byte, EnvironmentDeviceInfo> allEnvironmentDeviceInfos)
        {
            // The out value stays null on a missing file, a deserialization failure or a wrong
            // type, and the return value mirrors that.
            allEnvironmentDeviceInfos = null;
            try
            {
                if (File.Exists(EnvironmentDeviceConfigFile))
                {
                    using (StreamReader sr = new StreamReader(EnvironmentDeviceConfigFile))
                    {
                        // The file text is decoded from base64 and the bytes are
                        // binary-deserialized as a byte-keyed dictionary of device records.
                        allEnvironmentDeviceInfos = SerializerFactory.BinaryDeserialize(typeof(Dictionary<byte, EnvironmentDeviceInfo>),
                                                                                        Convert.FromBase64String(sr.ReadToEnd())) as Dictionary<byte, EnvironmentDeviceInfo>;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return allEnvironmentDeviceInfos != null;
        }

        public bool SaveMyEnvironmentDevice(Dictionary<byte, EnvironmentDeviceInfo> allEnvironmentDeviceInfos)
        {
            bool result = false;
            // Polling is stopped before the file is rewritten and the records are replaced.
            Stop();

            if (SaveEnvironmentDeviceConfigFile(allEnvironmentDeviceInfos))
            {
                // The records are reloaded from the file just written, and the global enable flag
                // is recomputed and stored.
                LoadMyEnvironmentDevice();
                GlobalParam.Instance.EnableEnvironmentDevice = GetEnvironmentDeviceEnable();
                GlobalParamDAO.SaveEnableEnvironmentDevice();
                result = true;
            }

            // Start runs whenever the global flag is on, even if the write failed and the old
            // records are still loaded. Otherwise listeners get a message with the device marked
            // as disabled.
            if (GlobalParam.Instance.EnableEnvironmentDevice)
            {
                Start();
            } else
            {
                SendMessage(false, false);
            }

            return result;
        }

        private bool SaveEnvironmentDeviceConfigFile(Dictionary<byte, EnvironmentDeviceInfo> allEnvironmentDeviceInfos)
        {
            bool result = false;
            try
            {
                // The dictionary is binary-serialized to memory, then written as base64 text over
                // any existing file, since FileMode.Create truncates it.
                using (MemoryStream stream = SerializerFactory.BinarySerialize(allEnvironmentDeviceInfos))
                {
                    string xmlToSave = Convert.ToBase64String(stream.GetBuffer());
                    using (FileStream fs = new FileStream(Cal2FileSystem.Instance.MyEnvironmentDeviceConfigFile, FileMode.Create))
                    {
                        // The writer is flushed before the file stream is disposed, so the text
                        // reaches the file.
                        StreamWriter sw = new StreamWriter(fs);
                        sw.Write(xmlToSave);
                        sw.Flush();
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return result;
        }

        private bool GetEnvironmentDeviceEnable()
        {
            // True when either record exists and is enabled; this value becomes the global enable
            // flag in SaveMyEnvironmentDevice.
            return (MyHygrothermograph != null && MyHygrothermograph.IsEnable) ||
                    (MyBarometricPressureGauge != null && MyBarometricPressureGauge.IsEnable);
        }
    }
}
