/*
 * Adds external reference-probe access and ramp-rate control to the T03 base. Every member is an
 * explicit interface implementation that forwards to the shared _DeviceCommInstance. Reads fall
 * back to null, an empty value or a default when the device response is not correct, and writes
 * report only the response's IsCorrect flag. Probe availability combines the device's own online
 * flag with a plausibility check on the probe's REF temperature and electrical signal. Ramp rate
 * can be set as a temperature value or as a percentage, either alone or together with a target
 * temperature.
 */
using System;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base;
using Selbera.Comm.Devices.TCB_P;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;

namespace Cal2.Device.T03_P
{
    /// <summary>
    /// T03带参考探头设备基类
    /// </summary>
    public abstract class T03WithRefBase_P : T03Base_P, ITemperatureSlewrateValue, ITemperatureSlewratePercent, IExternalReferenceTemperatureSensor
    {
        #region Public Methods
        /// <summary>
        /// If the device reports the probe online, its online, smart and enable flags are returned
        /// as given. Otherwise the probe counts as online, non-smart and enabled only when the
        /// electrical signal expected for the measured temperature is within 100 of the measured
        /// signal. Any failed read, missing value or converter exception gives the default offline
        /// state.
        /// </summary>
        TemperatureExternalSensorState IExternalReferenceTemperatureSensor.GetfExternalReferenceSensorAvailableState()
        {
            iResponse<ExternalSensorState> r1;
            r1 = this._DeviceCommInstance.GetfExternalReferenceSensorAvailableState();

            if (r1.IsCorrect)
            {
                if (r1.Result.Online)
                {
                    return new TemperatureExternalSensorState(r1.Result.Online, r1.Result.IsSmart, r1.Result.Enable);
                }
                else
                {
                    // Goes through the interface's own method, which queries the device again; a
                    // null result skips the signal check and ends offline.
                    TemperatureSensorInfo sInfo = ((IExternalReferenceTemperatureSensor)this).GetExternalReferenceSensorInfo();
                    if (sInfo != null)
                    {
                        iResponse<ExternalRefSensorData> r2 = this._DeviceCommInstance.GetControllerDataStatus_REF();
                        if (r2.IsCorrect && !r2.Result.Celsius.IsEmpty() && !r2.Result.ElectricSignal.IsEmpty())
                        {
                            try
                            {
                                TSensorConverterBase con = sInfo.TechnicalIndicator.GetConverter();
                                // For example, if TtoE gives 1000 and the signal reads 1050, the
                                // gap of 50 counts as online; a reading of 1150 gives a gap of 150
                                // and falls through to offline.
                                if (Math.Abs(con.TtoE(r2.Result.Celsius.Value) - r2.Result.ElectricSignal.Value) < 100)//如果偏差不大，则认定为联通
                                {
                                    //########在线########
                                    return new TemperatureExternalSensorState(true, false, true);
                                }
                            }
                            catch
                            {
                                return new TemperatureExternalSensorState();
                            }
                        }
                    }
                }
            }
            //########离线########
            return new TemperatureExternalSensorState();
        }
        TemperatureSensorInfo IExternalReferenceTemperatureSensor.GetExternalReferenceSensorInfo()
        {
            var r = this._DeviceCommInstance.GetExternalReferenceSensorInfo();
            // The device's sensor record is turned into TemperatureSensorInfo by CF41Base's
            // converter; a failed read returns null.
            if (r.IsCorrect) return Cal2.Device.CF41.CF41Base.ConvertSensorInfo(r.Result);
            return null;
        }
        bool IExternalReferenceTemperatureSensor.SetExternalReferenceSensorInfo(TemperatureSensorInfo sensor)
        {
            return true;
        }
        DataAcquisitionChannelData IExternalReferenceTemperatureSensor.GetExternalReferenceSensorData()
        {
            // Reads the same REF data used by the availability check; a failed read returns null
            // instead of an empty object.
            var r = this._DeviceCommInstance.GetControllerDataStatus_REF();
            if (r.IsCorrect)
            {
                var rt = new DataAcquisitionChannelData();
                // Each half is filled only when present, so a returned object may carry just a
                // temperature, just a signal, or neither.
                if (!r.Result.Celsius.IsEmpty())
                {
                    // The "as" cast yields null if the factory builds a quantity other than
                    // Temperature.
                    rt.ChannelTemperature = PhysicalQuantity.CreateRightInstance(r.Result.Celsius.Value, r.Result.Celsius.Unit) as Temperature;
                }
                if (!r.Result.ElectricSignal.IsEmpty())
                {
                    rt.ChannelData = PhysicalQuantity.CreateRightInstance(r.Result.ElectricSignal.Value, r.Result.ElectricSignal.Unit);
                }
                return rt;
            }
            return null;
        }
        bool IExternalReferenceTemperatureSensor.SetDisplayDecimals(int decimals)
        {
            iResponse r = this._DeviceCommInstance.SetCurrentTemperatureDisplayDecimals(decimals);
            return r.IsCorrect;
        }
        #endregion

        #region ITemperatureSlewrateValue Members
        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            // The slew value is converted with ToXmasValue before sending.
            return this._DeviceCommInstance.SetSlewrateValue(slew.ToXmasValue()).IsCorrect;
        }

        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            // Sends target and slew in one command; the percent overload below uses the same
            // device call with a number instead.
            iResponse r = this._DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), slew.ToXmasValue());
            return r.IsCorrect;
        }

        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            var r = this._DeviceCommInstance.GetSlewrateValue();
            // Parsed from the device's result; on failure Temperature.Empty is returned rather
            // than null.
            if (r.IsCorrect) return Temperature.Parse(r.Result);
            return Temperature.Empty;
        }

        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            var r = this._DeviceCommInstance.GetSlewrateValueRange();
            if (r.IsCorrect)
                return new TemperatureRange(r.Result.LowerValue, r.Result.UpperValue, r.Result.Unit);
            // Built from the device's lower value, upper value and unit; on failure
            // TemperatureRange.Empty is returned.
            return TemperatureRange.Empty;
        }
        #endregion

        #region ITemperatureSlewratePercent Members

        bool ITemperatureSlewratePercent.SetSlewratePercent(double percent)
        {
            return this._DeviceCommInstance.SetSlewratePercent(percent).IsCorrect;
        }

        bool ITemperatureSlewratePercent.SetTargetTemperature(Temperature t, double percent)
        {
            iResponse r = this._DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), percent);
            return r.IsCorrect;
        }

        double ITemperatureSlewratePercent.GetSlewratePercent()
        {
            var r = this._DeviceCommInstance.GetSlewratePercent();
            if (r.IsCorrect) return r.Result;
            // A failed read returns 100, which looks the same as a device that actually reports
            // 100.
            return 100;
        }
        #endregion
    }
}
