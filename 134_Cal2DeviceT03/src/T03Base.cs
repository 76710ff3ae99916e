/*
 * This abstract base ties all the T03Base partial parts together. Subclasses supply
 * CurrentDeviceID and may override the fixed ranges, the field hooks and InitializeDevice. The
 * constructor points ISolutionDeviceInterface at the object itself, so the other parts can call
 * explicit interface members through it. _lock is the shared monitor used by the cached ranges and
 * the ISolutionDevice queries.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Temperatures;
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;

namespace Cal2.Device.T03
{
    public abstract partial class T03Base : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureSlewrateValue, ITemperatureSlewratePercent, ITemperatureField, ITemperatureGauge, ITemperatureReference, IMeasuringCapability
    {
        #region production model
        protected abstract string CurrentDeviceID { get; }

        //serial port configs
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        protected object _lock = new object();

        //interface operation object
        protected TCBBase_P _DeviceCommInstance = null;
        /// <summary>
        /// Holds this, so explicit interface members such as CommSettings and Enabled can be
        /// reached from inside the class.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        //device information
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("T01");

        string MemoryStr = string.Empty;

        /// <summary>
        /// _DeviceCommInstance stays null after construction; device calls need IDevice.Open first.
        /// </summary>
        public T03Base()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("T03");
        }
        #endregion production model

        protected virtual TemperatureRange TemperatureFieldRatedRange { get { return TemperatureRange.Empty; } }
        protected virtual TemperatureRange TemperatureFieldSetPointRange { get { return TemperatureRange.Empty; } }

        /// <summary>
        /// Initialize device, generally we need initialize all subdevices and self
        /// </summary>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            // Only when the argument includes ITemperatureController does this stop the screen
            // saver and then return the device to its main form. The results of both calls are not
            // checked, and the method returns true either way.
            if (argument.ContainInterface(typeof(ITemperatureController)))
            {
                _DeviceCommInstance.StopScreenSaver();
                _DeviceCommInstance.SetDeviceGoBackToMainForm();
            }
            return true;
        }
    }
}
