/*
 * Adapts a CF610 temperature and humidity chamber to the Cal2 device interfaces, so one object
 * serves as controller, reference, gauge and dew-point meter. InitializeCommunication prepares
 * CommSettings, Open builds a CF610Bas instance from them, and most device calls then run under a
 * shared lock. Temperatures travel to and from the device in °C and are converted back to the unit
 * of the last temperature or humidity setpoint. Dew-point requests are mapped onto temperature and
 * humidity through two private conversion helpers. When SystemTestDevice.IsTestMode is set,
 * methods skip the device and simulate readings from stored setpoints with random jitter.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Selbera.Comm.Devices.CF610;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces;
using Selbera.Comm.Data.Common;
using Cal2.Device.Communications;
using Cal2.Exceptions;
using Selbera.Comm.Core;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Cal2.MetrologyBase.Humiditys;
using Cal2.Device.Interfaces.Thermohygrometer;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;

namespace Cal2.Device.CF610
{
  /// <summary>
  /// Most members are explicit interface implementations, reachable only through an interface
  /// reference; the dew-point members and a few others are public.
  /// </summary>
  [ConfigurableDevice("6910")]
  public class CF610 : ISolutionDevice, IThermoController, IHygroController, IDewpointController,
    ITemperatureReference, IHumidityReference, IDewpointReference, ITemperatureGauge, IHygroGauge, IDewpointMeter, ILight
  {
    /// <summary>
    /// Holds this same object typed as the interface and is set in the constructor. Casting it lets
    /// the class reach its own explicit IDevice members, such as CommSettings and Enabled.
    /// </summary>
    private ISolutionDevice ISolutionDeviceInterface;

    private List<ISolutionDevice> _ISubDevices;
    List<ISolutionDevice> ISolutionDevice.ISubDevices
    {
      get { return _ISubDevices; }
      set { _ISubDevices = value; }
    }

    private ISolutionDevice _HostDevice;
    ISolutionDevice ISolutionDevice.HostDevice
    {
      get { return _HostDevice; }
      set { _HostDevice = value; }
    }

    /// <summary>
    /// Test mode reports the device as present without touching the comm instance. Otherwise the
    /// query runs under the lock and needs Open to have created the comm instance.
    /// </summary>
    bool ISolutionDevice.IsExist()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode)
          return true;
        else
          return (_DeviceCommInstance.IsExist());
      }
    }

    string ISolutionDevice.DeviceID
    {
      get { return "CF610"; }
    }

    DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CF610");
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

    bool ISolutionDevice.HasError
    {
      get { return false; }
    }


    /// <summary>
    /// A new collection is built on every read, so anything a caller adds to it is not kept.
    /// </summary>
    Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
    {
      get { return new Device.Base.ErrorMessage.DeviceErrorMessageCollection(1); }
    }

    string ISolutionDevice.GetDeviceCode()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode)
          return string.Empty;
        else
          return (_DeviceCommInstance.GetSN());
      }
    }

    /// <summary>
    /// Returns an empty string both in test mode and when the response is not correct, so the
    /// result alone does not tell the two cases apart.
    /// </summary>
    string ISolutionDevice.GetDeviceType()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode) return string.Empty;
        var response = _DeviceCommInstance.GetDevType();
        if (response.IsCorrect)
        {
          return response.Result;
        }
        return string.Empty;
      }
    }

    string ISolutionDevice.GetDeviceVersion()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode) return string.Empty;
        var response = _DeviceCommInstance.GetVersion();
        if (response.IsCorrect)
        {
          return response.Result;
        }
        return string.Empty;
      }
    }

    bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
    {
      return true;
    }

    /// <summary>
    /// isLock true sends OpenCloseState.Open and false sends Close. With no comm instance or no
    /// connection, nothing is sent and true is returned, so a call made before Open reports
    /// success.
    /// </summary>
    bool ISolutionDevice.LockKeyboard(bool isLock)
    {
      lock (_lock)
      {
       
        if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
        {
          var response = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Open : OpenCloseState.Close);
          if (response.IsCorrect)
            return (true);
          else
            return (false);
        }
        return (true);
      }
    }


    bool ISolutionDevice.LostTrouble()
    {
      return true;
    }

    bool ISolutionDevice.Reset()
    {
      lock (_lock)
      {
        return true;
      }
    }

    private DeviceDataReceivedHandler _OnInstrumentComm;
    event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
    {
      add
      {
        this._OnInstrumentComm += value;
      }
      remove
      {
        this._OnInstrumentComm -= value;
      }
    }

    private int _SyncReceiveInterval = 300;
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

    private Thread SyncDataUploadThread;
    void ISolutionDevice.StartPostbackData()
    {
      lock (_lock)
      {
      }
    }


    void ISolutionDevice.StopDataRecieve()
    {
      lock (_lock)
      {
      }
    }

    bool ISolutionDevice.IsVirtualed
    {
      get { return false; }
    }



    /// <summary>
    /// Network and serial are the two modes that InitializeCommunication handles; serial is the
    /// default.
    /// </summary>
    private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.Network, CommunicationMode.SerialPort };
    ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
    {
      get { return _commModes; }
    }

    CommunicationMode ISolutionDevice.DefaultCommMode
    {
      get
      {
        return CommunicationMode.SerialPort;
      }
    }


    /// <summary>
    /// Only prepares CommSettings; the connection is made later by Open. Any failure, such as an
    /// unparsable IP address or port, is logged and swallowed, and the previous CommSettings stay
    /// in place.
    /// </summary>
    void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
    {
      try
      {
        // Test mode leaves CommSettings unset, which is fine because Open does not check them in
        // that mode.
        if (SystemTestDevice.IsTestMode)
        {
          return;
        }
        if (config.CommunicationMode == CommunicationMode.SerialPort)
        {
          // A supplied SerialPortConfig replaces the one loaded in the constructor and is kept for
          // later calls. The port name always comes from config.
          if (config.SerialPortConfig != null)
          {
            _SerialPortConfig = config.SerialPortConfig;
          }
          ((IDevice)ISolutionDeviceInterface).CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
        }
        else if (config.CommunicationMode == CommunicationMode.Network)
        {
          ((IDevice)ISolutionDeviceInterface).CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
        }
      }
      catch (Exception exp)
      {
        Cal2Logger.Instance.Exception(exp);
      }
    }

    bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
    {
      return true;
    }

    bool ISolutionDevice.AsOneTypeOf(Type type)
    {
      return true;
    }

    bool ISolutionDevice.AsDeviceHost(string deviceID)
    {
      return false;
    }

    /// <summary>
    /// Loads the stored serial settings under the key CF610 as the defaults InitializeCommunication
    /// falls back on, then sets the self-reference used for explicit interface calls.
    /// </summary>
    public CF610()
    {
      _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("CF610");
      ISolutionDeviceInterface = this;
    }

    /// <summary>
    /// Defaults to 255. SetDeviceAddress stores a new value even though SupportDeviceAddress
    /// reports false.
    /// </summary>
    int _DeviceAddress = 255;
    int IDevice.DeviceAddress { get { return _DeviceAddress; } }

    private string MemoryStr = string.Empty;

    bool IDevice.SupportDeviceAddress
    {
      get { return false; }
    }

    void IDevice.SetDeviceAddress(int deviceAddress)
    {
      _DeviceAddress = deviceAddress;
    }


    bool IDevice.SupportConfigUsbLocation
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Null until Open builds it. Outside test mode, the members that use it without a null check
    /// (Enabled, Close and the range queries) need Open to have run first.
    /// </summary>
    protected CF610Bas _DeviceCommInstance = null;
    protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
    Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
    {
      get
      {
        return _DeviceCommInstance;
      }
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
    /// Unlike Enabled, this checks for a missing comm instance and reports offline instead of
    /// failing.
    /// </summary>
    bool IDevice.Online
    {
      get

      {
        if (SystemTestDevice.IsTestMode)
          return true;
        else if (_DeviceCommInstance == null) return false;
        else
          return _DeviceCommInstance.Connected;
      }
    }

    bool IDevice.Enabled
    {
      get
      {
        if (SystemTestDevice.IsTestMode)
          return true;
        else
          return _DeviceCommInstance.Enabled;
      }
      set
      {
        _DeviceCommInstance.Enabled = value;
      }
    }

    /// <summary>
    /// A missing CommSettings throws MissingCommSettingException before the try, so the caller gets
    /// the exception rather than false. Any other exception is logged and turned into false.
    /// </summary>
    bool IDevice.Open()
    {
      if (SystemTestDevice.IsTestMode)
        return true;
      else
      {
        if (((IDevice)ISolutionDeviceInterface).CommSettings == null)
        {
          throw new MissingCommSettingException("please set communication parameter before connecting");
        }

        try
        {
          // A connected previous instance is closed before it is replaced.
          if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
            _DeviceCommInstance.Close();

          // Every Open builds a fresh instance with two retries, so settings from a later
          // InitializeCommunication take effect on the next Open.
          _DeviceCommInstance = new CF610Bas(((IDevice)ISolutionDeviceInterface).CommSettings);
          _DeviceCommInstance.RetryCount = 2;
          return (_DeviceCommInstance.Open());
        }
        catch (Exception e)
        {
          Cal2Logger.Instance.Exception(e);
          return false;
        }
      }
    }

    void IDevice.OnBeforeClose()
    {

    }

    /// <summary>
    /// Sends OpenCloseState.Close to the keyboard while the link is still open, then closes it.
    /// Both calls need the comm instance created by Open.
    /// </summary>
    void IDevice.Close()
    {
      if (SystemTestDevice.IsTestMode)
        return;

      _DeviceCommInstance.SetKeyboardState(OpenCloseState.Close);
      _DeviceCommInstance.Close();
    }

    private bool _IsASyncReceived;
    bool IDevice.IsASyncReceived
    {
      get
      {
        return _IsASyncReceived;
      }
    }
    bool IDevice.IsHandlingAsyncMessage
    {
      get
      {
        return _IsHandlingAsyncMessage;
      }
    }

    private bool _IsHandlingAsyncMessage;

    public bool IsStandaloneDevice
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// The flag is raised before subscribing and lowered after unsubscribing. The subscription goes
    /// through DeviceCommInstance.CommInstance, so Open must have run first.
    /// </summary>
    void IDevice.RegisterAsyncReceivedHandler()
    {
      _IsASyncReceived = true;
      ((IClient)((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance).DataReceived += CommInstance_DataReceived;
    }

    /// <summary>
    /// Ignores data while the device is disabled, while async receiving is not registered, or while
    /// an earlier message is still being handled.
    /// </summary>
    private void CommInstance_DataReceived()
    {
      if (!((IDevice)ISolutionDeviceInterface).Enabled)
        return;
      if (!((IDevice)ISolutionDeviceInterface).IsASyncReceived)
        return;
      if (((IDevice)ISolutionDeviceInterface).IsHandlingAsyncMessage)
        return;

      try
      {
        _IsHandlingAsyncMessage = true;
      }
      catch (Exception e)
      {
        Cal2Logger.Instance.Exception(e);
      }
      finally
      {
        _IsHandlingAsyncMessage = false;
      }
    }

    void IDevice.UnRegisiterAsyncReceivedHandler()
    {
      ((IClient)((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance).DataReceived -= CommInstance_DataReceived;
      _IsASyncReceived = false;
    }

    /// <summary>
    /// Serializes device exchanges between callers. The dew-point members, the range queries, Open,
    /// Close and Enabled run without it.
    /// </summary>
    private object _lock = new object();

    /// <summary>
    /// Disposes only the underlying comm client. The null-conditional operators skip it when Open
    /// never created a comm instance.
    /// </summary>
    void IDisposable.Dispose()
    {
      if (SystemTestDevice.IsTestMode)
        return;

      ((IDisposable)_DeviceCommInstance?.CommInstance)?.Dispose();
    }

    /// <summary>
    /// The device takes temperature and humidity as one combined setpoint, so NaN is sent in the
    /// humidity slot. In test mode the value is stored unconverted, together with its unit.
    /// </summary>
    bool IThermoController.SetTargetTemperature(Temperature temperature)
    {
      if (SystemTestDevice.IsTestMode)
      {
        temperatureValue = temperature.Value;
        temperatureUnit = temperature.Unit;
        return true;
      }
      else
      {
        lock (_lock)
        {
          var response = _DeviceCommInstance.SetTargetHumiture (temperature.ToUnit(TemperatureUnit.C).Value, double.NaN);
          // Temperature control alone is switched on (true, false) only after the setpoint is
          // accepted. A rejected setpoint returns false and leaves both the control mode and the
          // remembered unit unchanged.
          if (response.IsCorrect)
          {
            var response1 = _DeviceCommInstance.SetHumitureControlMode(true, false);
            temperatureUnit = temperature.Unit;
            return response1.IsCorrect;
          }
          return false;
        }
      }
    }

    /// <summary>
    /// Shared source of jitter for every simulated test-mode reading.
    /// </summary>
    Random ran = new Random();
    /// <summary>
    /// Result[0] holds the target temperature in °C and is converted to the remembered unit. For
    /// example, after setting 77 °F the device holds 25 °C and this returns 77 °F. A failed
    /// response gives null.
    /// </summary>
    Cal2.MetrologyBase.Temperatures.Temperature IThermoController.GetTargetTemperature()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode)
          return new Temperature(temperatureValue, temperatureUnit);
        var response = _DeviceCommInstance.GetTargetHumiture();
        if (response.IsCorrect)
          return new Temperature(response.Result[0], TemperatureUnit.C).ToUnit(temperatureUnit);
        return null;
       
      }
    }

    /// <summary>
    /// Test mode adds jitter in [-0.5, 0.5) and rounds to three decimals: 25 with NextDouble 0.7231
    /// gives 25.223. Otherwise the measured °C value is converted to the remembered unit, or null
    /// is returned on failure.
    /// </summary>
    Temperature IThermoController.GetCurrentTemperature()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode)
          return new Temperature( Math.Round(temperatureValue+ ran.NextDouble()-0.5,3), temperatureUnit);

        var response = _DeviceCommInstance.GetControllerDataStatus_CurrentTemperature();
        if (response.IsCorrect)
          return new Temperature(response.Result, TemperatureUnit.C).ToUnit(temperatureUnit);

        return null;
      }
    }

    /// <summary>
    /// Runs without the lock. The range is built in the unit the device reports, then converted to
    /// the remembered unit.
    /// </summary>
    TemperatureRange IThermoController.GetTemperatureRange()
    {
      if (SystemTestDevice.IsTestMode)
        return TemperatureRange.Empty;
      else
      {
        var response = _DeviceCommInstance.GetRange();
        return new TemperatureRange(response.Result.TemperatureLower, response.Result.TemperatureUpper, Unit.Parse(response.Result.TemperatureUnit)).ToUnit(temperatureUnit);
      }
    }

    /// <summary>
    /// Switches both control flags off, so a thermal standby also stops humidity control.
    /// StandbyHygroControl sends the same command.
    /// </summary>
    bool IThermoController.StandbyThermoControl()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode) return true;
        var response = _DeviceCommInstance.GetCurrentControlData();
        var data = response.Result;
        var response1 = _DeviceCommInstance.SetHumitureControlMode(false, false);
        return response1.IsCorrect;
      }
    }

    /// <summary>
    /// Simulated setpoints for test mode. temperatureUnit is also used outside test mode: every
    /// temperature reading is converted to it, and only the temperature and humidity setters change
    /// it.
    /// </summary>
    private double temperatureValue = 25;
    private Unit temperatureUnit = TemperatureUnit.C;
    private double humidityValue = 60;
    /// <summary>
    /// Temperature and humidity go down as one setpoint, and once it is accepted both control flags
    /// are switched on. humidity.Value is sent as given, with no unit conversion. In test mode a
    /// NaN temperature leaves the stored temperature unchanged, so humidity can be simulated on its
    /// own.
    /// </summary>
    bool IHygroController.SetTargetHumidity(Temperature temperature, Humidity humidity)
    {
      if (SystemTestDevice.IsTestMode)
      {
        humidityValue = humidity.Value;

        if (!double.IsNaN(temperature.Value))
          temperatureValue = temperature.Value;
        return true;
      }
      else
      {
        lock (_lock)
        {
          var response = _DeviceCommInstance.SetTargetHumiture(temperature.ToUnit(TemperatureUnit.C).Value, humidity.Value);
          if (response.IsCorrect)
          {
            var response1 = _DeviceCommInstance.SetHumitureControlMode(true, true);
            temperatureUnit = temperature.Unit;
            return response1.IsCorrect;
          }
          return false;
        }
      }
    }

    /// <summary>
    /// Result[1] holds the humidity half of the combined setpoint.
    /// </summary>
    Humidity IHygroController.GetTargetHumidity()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode) return new Humidity(humidityValue);
        var response = _DeviceCommInstance.GetTargetHumiture();
        if (response.IsCorrect)
          return new Humidity(response.Result[1]);
        return null;
      }
    }

    /// <summary>
    /// Uses the same jitter scheme as the temperature reading: 60 with NextDouble 0.1 gives 59.6.
    /// </summary>
    Humidity IHygroController.GetCurrentHumidity()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode)
          return new Humidity(Math.Round(humidityValue + ran.NextDouble()-0.5,3));

        var response = _DeviceCommInstance.GetControllerDataStatus_CurrentHumidity();
        if (response.IsCorrect)
          return new Humidity(response.Result);
        return null;
      }
    }

    /// <summary>
    /// Like the temperature range, it runs without the lock, and in test mode it returns
    /// HumidityRange.Empty.
    /// </summary>
    HumidityRange IHygroController.GetHumidityRange()
    {
      if (SystemTestDevice.IsTestMode)
        return HumidityRange.Empty;
      var response = _DeviceCommInstance.GetRange();
      return new HumidityRange(response.Result.HumidityLower, response.Result.HumidityUpper);
    }
   
    bool IHygroController.StandbyHygroControl()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode) return (true);
        var response = _DeviceCommInstance.GetCurrentControlData();
        var data = response.Result;
        var response1 = _DeviceCommInstance.SetHumitureControlMode(false, false);
        return response1.IsCorrect;
      }
    }


    /// <summary>
    /// Follows the same measurement path as IThermoController.GetCurrentTemperature, including the
    /// test-mode jitter and the conversion to the remembered unit.
    /// </summary>
    Temperature ITemperatureGauge.GetTemperature()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode)
          return new Temperature(Math.Round(temperatureValue + ran.NextDouble()-0.5,3), temperatureUnit);

        var response = _DeviceCommInstance.GetControllerDataStatus_CurrentTemperature();
        if (response.IsCorrect)
          return new Temperature(response.Result, TemperatureUnit.C).ToUnit(temperatureUnit);

        return null;
      }
    }

    /// <summary>
    /// Follows the same path as IHygroController.GetCurrentHumidity.
    /// </summary>
    Humidity IHygroGauge.GetHumidity()
    {
      lock (_lock)
      {
        if (SystemTestDevice.IsTestMode)
          return new Humidity(Math.Round(humidityValue + ran.NextDouble()-0.5, 3));

        var response = _DeviceCommInstance.GetControllerDataStatus_CurrentHumidity();
        if (response.IsCorrect)
          return new Humidity(response.Result);

        return null;
      }
    }

    /// <summary>
    /// Dew-point state used only in test mode; in device mode the dew point is always derived from
    /// temperature and humidity.
    /// </summary>
    private double dewpointValue = 25;
    private Unit dewpointUnit = TemperatureUnit.C;
    /// <summary>
    /// Returns TemperatureRange.Empty in every mode, unlike the explicit IThermoController range,
    /// which queries the device.
    /// </summary>
    public TemperatureRange GetTemperatureRange()
    {
      return TemperatureRange.Empty;
    }

    /// <summary>
    /// Returns true without changing temperatureUnit, so readings still follow the unit of the last
    /// temperature or humidity setpoint.
    /// </summary>
    public bool SetTemperatureUnit(Unit unit)
    {
      if (SystemTestDevice.IsTestMode)
        return true;
      else return true;
    }

    /// <summary>
    /// In test mode the value and unit are stored as given, and GetTargetDewpoint returns them
    /// unchanged.
    /// </summary>
    public bool SetTargetDewpoint(Temperature temperature)
    {
      if (SystemTestDevice.IsTestMode)
      {
        dewpointValue = temperature.Value;
        dewpointUnit = temperature.Unit;
        return true;
      }
      else
      {
        // The chamber is driven by temperature and humidity, so a dew-point target becomes a
        // humidity target at a fixed 20 °C air temperature. The value is converted to °C first.
        // Example: a 10 °C dew point at 20 °C air comes to roughly 50 to 55 %.
        double c = DewToHumidity(20d, temperature.ToUnit(TemperatureUnit.C).Value);
        // Unlike the other setters, this one does not take the lock.
        var response = _DeviceCommInstance.SetTargetHumiture(20d, c);
        // Temperature and humidity control are both enabled, so the setpoint takes effect.
        if (response.IsCorrect)
          return _DeviceCommInstance.SetHumitureControlMode(true, true).IsCorrect;
        return false;

      }
    }

    /// <summary>
    /// Derives the dew point from the target temperature and humidity; the length check guards the
    /// index into both halves. For example, a 20 °C, 52.5 % target gives about 10 °C. The result is
    /// converted to temperatureUnit, not dewpointUnit.
    /// </summary>
    public Temperature GetTargetDewpoint()
    {
      if (SystemTestDevice.IsTestMode) return new Temperature(dewpointValue, dewpointUnit);
      var response = _DeviceCommInstance.GetTargetHumiture();
      if (response.IsCorrect && response.Result != null&& response.Result.Length==2)
      {
       double res = HumidityToDew(response.Result[0], response.Result[1]);
          return new Temperature(res, TemperatureUnit.C).ToUnit(temperatureUnit);
      }
      else return null;
    }

    /// <summary>
    /// Uses the measured temperature and humidity rather than the targets. Test mode jitters
    /// dewpointValue but labels it with temperatureUnit.
    /// </summary>
    public Temperature GetCurrentDewpoint()
    {
      if (SystemTestDevice.IsTestMode)
        return new Temperature(Math.Round(dewpointValue+ran.NextDouble()-0.5, 3), temperatureUnit);
      var response = _DeviceCommInstance.GetControllerDataStatus();
      if (response.IsCorrect && response.Result!=null)
      {
        var res = HumidityToDew(response.Result.Temperature, response.Result.Humidity);
        return new Temperature(res, TemperatureUnit.C).ToUnit(temperatureUnit);
      }
      else return null;
    
    }

    public MetrologyBase.Temperatures.TemperatureRange GetDewpointRange()
    {
      return TemperatureRange.Empty;
    }

    /// <summary>
    /// Sends the same both-off command as the thermal and humidity standby methods, but without the
    /// lock.
    /// </summary>
    public bool StandbyDewpointControl()
    {
      if (SystemTestDevice.IsTestMode)
        return true;
      else
      {
        var response = _DeviceCommInstance.SetHumitureControlMode(false, false);
        return response.IsCorrect;
      }
    }

    
    /// <summary>
    /// Returns relative humidity in percent as the ratio of the same exponential formula evaluated
    /// at the dew point and at the air temperature, each choosing its branch by sign. For example,
    /// temp 20 gives 10^(866.85/257.3) ≈ 2339 and dew 10 gives 10^(763.99/247.3) ≈ 1228, so
    /// 1228/2339×100 ≈ 52.5 %. A dew point above the air temperature yields more than 100 %.
    /// </summary>
    private static double DewToHumidity(double temp, double dew)
    {
      double num;
      double num2;
      double num3;
      double num4;
      double num5;
      double num6;
      try
      {
        num = 10.286;
        num2 = 661.13;
        num3 = 237.3;
        if (temp >= 0.0)
        {
          num4 = Math.Pow(10.0, (num * temp + num2) / (temp + num3));
        }
        else
        {
          num4 = Math.Pow(10.0, 12.5633 - 2670.59 / (273.15 + temp));
        }
        // The dew point picks its own branch, so a negative dew point uses the second formula even
        // when the air temperature is above 0.
        if (dew >= 0.0)
        {
          num5 = Math.Pow(10.0, (num * dew + num2) / (dew + num3));
        }
        else
        {
          num5 = Math.Pow(10.0, 12.5633 - 2670.59 / (273.15 + dew));
        }
        num6 = num5 / num4 * 100.0;
      }
      catch
      {
        return 0.0;
      }
      return num6;
    }
    /// <summary>
    /// Inverts DewToHumidity: num4 is the air-temperature value, and num5 is the log of that value
    /// scaled by rh/100, which is then solved back for a temperature. For example, 20 °C and 52.5 %
    /// give num5 ≈ 3.089, and (661.13 − 3.089×237.3)/(3.089 − 10.286) ≈ 10 °C.
    /// </summary>
    private static double HumidityToDew(double temp, double rh)
    {
      try
      {
        double num = 10.286;
        double num2 = 661.13;
        double num3 = 237.3;
        double num4;
        if (temp >= 0.0)
        {
          num4 = Math.Pow(10.0, (num * temp + num2) / (temp + num3));
        }
        else
        {
          num4 = Math.Pow(10.0, 12.5633 - 2670.59 / (273.15 + temp));
        }
        double num5 = Math.Log10(rh / 100.0 * num4);
        // 2.786 is about 661.13/237.3, the first formula's exponent at 0, so dew points at or
        // above 0 °C solve the first formula. A negative air temperature always takes the second.
        if (temp >= 0.0 && num5 >= 2.786)
        {
          return (num2 - num5 * num3) / (num5 - num);
        }
        // An rh of 0 makes num5 negative infinity, which lands here and returns -273.15.
        return 2670.59 / (12.5633 - num5) - 273.15;
      }
      catch
      {
        return 0.0;
      }
    }

    /// <summary>
    /// Test mode returns jittered humidity and temperature without rounding, with the temperature
    /// labelled °C; only the dew point is rounded. Device mode reads one status response, so all
    /// three values come from the same sample.
    /// </summary>
    public MetrologyBase.Humiditys.DewDataInfo GetDewDataInfo()
    {
      if (SystemTestDevice.IsTestMode)
      {
        return new DewDataInfo()
        {
          RelativeHumidity = new Humidity(humidityValue + ran.NextDouble() - 0.5, HumidityUnit.RH),
          CurrentTemperature = new Temperature(temperatureValue + ran.NextDouble() - 0.5, TemperatureUnit.C),
          DewPointTemperature = new Temperature(Math.Round(dewpointValue + ran.NextDouble() - 0.5, 3), temperatureUnit),
        };
      }
      else
      {
        var response = _DeviceCommInstance.GetControllerDataStatus();
        if (response.IsCorrect && response.Result != null)
        {

          // Built from the current measured values. The dew point and the temperature are both
          // converted to the caller's unit.
          double res = HumidityToDew(response.Result.Temperature, response.Result.Humidity);
          return new DewDataInfo()
          {
            RelativeHumidity = new Humidity(response.Result.Humidity, HumidityUnit.RH),

            CurrentTemperature = new Temperature(response.Result.Temperature, TemperatureUnit.C).ToUnit(temperatureUnit),
            DewPointTemperature = new Temperature(res, TemperatureUnit.C).ToUnit(temperatureUnit),
          };
        }
        else return null;
      }
    }

    #region ILight Members


    /// <summary>
    /// Sends nothing to the device and always reports success.
    /// </summary>
    bool ILight.SetLightState(bool isOn)
    {
      lock (_lock)
      {
        return true;
      }
    }

    #endregion

  }
}
