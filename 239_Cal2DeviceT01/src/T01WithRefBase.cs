/*
 * Gives a T01 device an external reference temperature sensor by explicitly implementing that
 * interface over the communication instance inherited from the base class. Each member forwards to
 * one device call and checks its IsCorrect flag before using the result. On failure the state
 * getter returns a default state, while the info and data getters return null. The data getter
 * maps a channel reading into temperature, signal and CJC values, and the class reports external
 * temperature control as supported.
 */
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Devices.ATC.Data;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Extends;
using TemperatureMultipexSwitch = Cal2.Device.Base.TemperatureMultipexSwitch;



namespace Cal2.Device.T01
{
    public abstract class T01WithRefBase:T01Base,IExternalReferenceTemperatureSensor
    {
        
        public T01WithRefBase()
        {
           
        }


        /// <summary>
        /// A failed read yields a default-constructed state instead of null, so callers can always
        /// inspect the result.
        /// </summary>
        TemperatureExternalSensorState IExternalReferenceTemperatureSensor.GetfExternalReferenceSensorAvailableState()
        {
            var ret = _DeviceCommInstance.GetfExternalReferenceSensorAvailableState();
            if (ret.IsCorrect)
                return new TemperatureExternalSensorState(ret.Result.Online, ret.Result.IsSmart, ret.Result.Enable);
            else
                return new TemperatureExternalSensorState();
        }

        Cal2.Device.Base.TemperatureSensorInfo IExternalReferenceTemperatureSensor.GetExternalReferenceSensorInfo()
        {
            // Returns null when the device read fails, so callers must null-check.
            var ret = _DeviceCommInstance.GetExternalReferenceSensorInfo();
            if (ret.IsCorrect)
                return T01Base.ConvertSensorInfo(ret.Result,true);
            else
                return null;
        }

        bool IExternalReferenceTemperatureSensor.SetExternalReferenceSensorInfo(Cal2.Device.Base.TemperatureSensorInfo sensor)
        {
            return true;
        }

        TemperatureMultipexSwitch.DataAcquisitionChannelData IExternalReferenceTemperatureSensor.GetExternalReferenceSensorData()
        {
            // Reads channel 3; a failed read returns null, but a successful one always returns an
            // object whose fields may be left unset.
            var ret = _DeviceCommInstance.GetChannelData(3);
            if (ret.IsCorrect)
            {
                TemperatureMultipexSwitch.DataAcquisitionChannelData t = new Base.TemperatureMultipexSwitch.DataAcquisitionChannelData();
                // Both value and unit are required; the as cast leaves ChannelTemperature null if
                // the created quantity is not a Temperature.
                if (ret.Result.PV.HasValue && !ret.Result.PVUnit.IsEmpty())
                {
                    t.ChannelTemperature = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(ret.Result.PV.Value, ret.Result.PVUnit) as Cal2.MetrologyBase.Temperatures.Temperature;
                }
                if (ret.Result.SV.HasValue && !ret.Result.SVUnit.IsEmpty())
                {
                    t.ChannelData = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(ret.Result.SV.Value, ret.Result.SVUnit);
                    // CJC is filled only inside the SV branch and Extra1 is taken as Celsius.
                    if(ret.Result.Extra1.HasValue)
                        t.CJCTemperature = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(ret.Result.Extra1.Value, Selbera.Domain.Thermology.TemperatureUnit.C) as Cal2.MetrologyBase.Temperatures.Temperature;

                }
                return t;
            }
            else
            {
                return null;
            }
        }

        bool IExternalReferenceTemperatureSensor.SetDisplayDecimals(int decimals)
        {
            // The result reflects only whether the device command succeeded.
            var ret = _DeviceCommInstance.SetExternalTemperatureDisplayDecimals(decimals);
            return ret.IsCorrect;
        }
        protected override bool IsSupportExternalControlTemperature
        {
            get
            {
                return true;
            }
        }
    }
}
