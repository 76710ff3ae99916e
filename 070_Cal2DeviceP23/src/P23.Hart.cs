/*
 * Reads and selects HART process values on the connected transmitter, each call under _lock.
 * GetHARTProcessValue maps a domain HART ID to a HartProcessItem and reads its value and unit.
 * SetHartProcessDisplay sends the chosen item to the device, and SetHARTParameter reports success
 * without contacting it.
 */
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Transmitter;
using DomainModel_Unit = Cal2.MetrologyBase.Unit;
using Cal2.DomainModel;
using Selbera.Comm.Data.Common;

namespace Cal2.Device.P23
{
    public partial class P23 : IFieldbusTransmitter
    {
        /// <summary>
        /// IDs other than PV, AO, LOOP and Percent fall back to HartSensorMeasure instead of
        /// failing, so an unknown ID still returns a sensor reading.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                Selbera.Comm.HartProtocal.HartProcessItem processType = Selbera.Comm.HartProtocal.HartProcessItem.HartSensorMeasure;

                if (hartProcessTypeID == DomainModel.HART.PV.ID)
                    processType = Selbera.Comm.HartProtocal.HartProcessItem.HartPV;
                else if (hartProcessTypeID == DomainModel.HART.AO.ID)
                    processType = Selbera.Comm.HartProtocal.HartProcessItem.HartAO;
                else if (hartProcessTypeID == DomainModel.HART.LOOP.ID)
                    processType = Selbera.Comm.HartProtocal.HartProcessItem.HartLPV;
                else if (hartProcessTypeID == Cal2.DomainModel.HART.Percent.ID)
                    processType = Selbera.Comm.HartProtocal.HartProcessItem.HartPercentOfRange;

                iResponse<ValueAndUnit> response = _DeviceCommInstance.GetHartDeviceProcessInfo(processType);

                // A failed query gives PhysicalQuantity.Empty rather than an exception. On
                // success, value and unit go through CreateRightInstance.
                if (response.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(response.Result.Value, response.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                // Returns true without sending anything to the device.
                return true;
            }
        }

        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                iResponse response = null;
                // HartSensor is translated to HartSensorMeasure, and the other four items are
                // passed through unchanged.
                if (item == Selbera.Comm.HartProtocal.HartProcessItem.HartAO)
                    response = _DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.HartAO);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.HartLPV)
                    response = _DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.HartLPV);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.HartPercentOfRange)
                    response = _DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.HartPercentOfRange);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.HartPV)
                    response = _DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.HartPV);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.HartSensor)
                    response = _DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.HartSensorMeasure);

                // An item outside the five handled ones leaves response null and yields false with
                // no device call.
                return response != null && response.IsCorrect;
            }
        }
    }
}
