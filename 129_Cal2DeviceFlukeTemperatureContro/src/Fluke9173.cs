/*
 * Adapts a comm-layer Fluke9173 dry well to the Cal2 device, controller, field and gauge
 * interfaces. IDevice.Open must run first: it needs CommSettings and builds _DeviceCommInstance by
 * reflection, and almost every other member forwards to that object. Device queries and commands
 * take _lock so they run one at a time. When a response is not IsCorrect, the member turns it into
 * a plain value: false, null, string.Empty or Temperature.Empty, depending on the member.
 */
using System;
using System.Xml.Serialization;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.FlukeTemperatureController.Base;

namespace Cal2.Device.FlukeTemperatureController
{
    /// <summary>
    /// Summary description for Fluke9173.
    /// </summary>
    [ConfigurableDevice("6531")]
    public class Fluke9173 : FlukeTemperatureControllerBase, ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureField, ITemperatureGauge, ITemperatureReference
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, because explicitly implemented members
        /// such as CommSettings and RatedControlRange can only be reached through the interface
        /// type.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        protected override string CurrentDeviceID
        {
            get { return "Fluke9173"; }
        }

        protected override Type DeviceCommInstanceType
        {
            get { return typeof(Selbera.Comm.Devices.FlukeTemperatureController.FieldDryWell.FieldMetrologyWell.Fluke9173); }
        }

        /// <summary>
        /// Null until IDevice.Open has created the comm instance.
        /// </summary>
        protected Selbera.Comm.Devices.FlukeTemperatureController.FieldDryWell.FieldMetrologyWell.Fluke9173 DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        /// <summary>
        /// Serialises device exchanges so two callers never interleave requests on one comm
        /// instance.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Replaced by every call to IDevice.Open. Members that use it throw a
        /// NullReferenceException if called before Open.
        /// </summary>
        private Selbera.Comm.Devices.FlukeTemperatureController.FieldDryWell.FieldMetrologyWell.Fluke9173 _DeviceCommInstance = null;
        private TemperatureRange _RatedControlRange = new TemperatureRange(50, 700, Selbera.Domain.Thermology.TemperatureUnit.C);

        public Fluke9173()
        {
            ISolutionDeviceInterface = this;
        }

        /// <summary>
        /// Forwards directly to the comm instance without checking whether a connection is open.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// A failed response gives string.Empty rather than null.
        /// </summary>
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse<string> response = _DeviceCommInstance.GetDevType();

                if (response.IsCorrect)
                {
                    return response.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same pattern as GetDeviceType: string.Empty on a failed response.
        /// </summary>
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse<string> response = _DeviceCommInstance.GetVersion();

                if (response.IsCorrect)
                {
                    return response.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #region - IDevice -

        /// <summary>
        /// Exposes the typed comm instance as its BaseDevice; null before Open.
        /// </summary>
        BaseDevice Cal2.Device.Interfaces.Base.IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.Enabled
        {
            get
            {
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// The missing-settings check is outside the try, so that exception reaches the caller
        /// instead of being logged.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
                throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");

            try
            {
                // Closes a previous connected instance before it is replaced, so the old port is
                // not left open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // The settings are passed as the constructor argument. If the created object is
                // not this Fluke9173 type, the as-cast gives null and the next line throws; the
                // catch then logs that and returns false.
                _DeviceCommInstance = Activator.CreateInstance(DeviceCommInstanceType, ISolutionDeviceInterface.CommSettings) as Selbera.Comm.Devices.FlukeTemperatureController.FieldDryWell.FieldMetrologyWell.Fluke9173;
                _DeviceCommInstance.RetryCount = 2;

                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Not locked, and throws if Open never ran.
        /// </summary>
        void Cal2.Device.Interfaces.Base.IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        #endregion

        /// <summary>
        /// Disposes the underlying CommInstance held by the comm object, not the comm object
        /// itself.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse response;

                // Copies value and unit unchanged into the comm-layer Temperature type.
                response = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (response.IsCorrect)
                {
                    // StartControl is sent only after the set point is accepted. The method's
                    // result comes from the set-point response.
                    response = _DeviceCommInstance.StartControl();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentTemperature();

                if (response.IsCorrect)
                {
                    // ControlState and IsStable are set to fixed values here, not read from the
                    // device. A failed read returns null rather than an empty value.
                    TemperatureControllerProcessValue tmpVal = new TemperatureControllerProcessValue();
                    tmpVal.MeasureTemperature = new Temperature(response.Result.Value, response.Result.Unit);
                    tmpVal.ControlState = ControllingTemperatureState.Controlling;
                    tmpVal.IsStable = false;
                    return tmpVal;
                }
                else
                {
                    return null;
                }
            }
        }
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentSetTemperature();

                if (response.IsCorrect)
                {
                    return new Temperature(response.Result.Value, response.Result.Unit);
                }
                else
                {
                    // A failed read gives Temperature.Empty.
                    return Temperature.Empty;
                }
            }
        }

        /// <summary>
        /// Returns true for every state passed in.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse response;
                // Measure mode is entered by putting the device into standby. Success is the
                // IsCorrect flag of that response.
                response = _DeviceCommInstance.Standby();

                if (response.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.DryWell; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        /// <summary>
        /// Same bounds as _RatedControlRange, 50–700 °C, but built as a new instance on each call.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(50, 700, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        /// <summary>
        /// Allows set points from 0 up to 710 °C, 10 °C above the rated maximum.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 710, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Goes through the controller interface, so the gauge range is the same 50–700 °C instance
        /// as RatedControlRange.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Like the controller reads, this runs under _lock.
            lock (_lock)
            {
                // Performs the same device read as GetProcessTemperature. A failure gives
                // Temperature.Empty here instead of null.
                Selbera.Comm.Devices.iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentTemperature();
                if (response.IsCorrect)
                    return new Temperature(response.Result.Value, response.Result.Unit);
                else
                    return Temperature.Empty;
            }
        }

        /// <summary>
        /// Passes the unit straight to the device without taking _lock, and reports success as the
        /// response's IsCorrect flag.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            return _DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }
    }
}
