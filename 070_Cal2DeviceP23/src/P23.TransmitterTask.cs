/*
 * Exposes Profibus PA process values of the connected transmitter. GetProfibusProcessValue maps a
 * domain Profibus ID to a PAProcessItem and reads its value and unit under _lock. It returns
 * PhysicalQuantity.Empty when the read fails. The enable check and the display selection return
 * true without any device traffic.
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
using Cal2.Device.Interfaces.Pressure.Transmitter;
using PAProcessItem = Selbera.Comm.Devices.DPC2.PAProcessItem;

namespace Cal2.Device.P23
{
    public partial class P23 : IFieldbusTransmitter, IProfibusProcessValue, IHartProcessValue, IPressureTransmitterAdditionalPowerSupply
    {
        #region Profibus
        bool IProfibusTransmitter.IsProfibusEnabled()
        {
            return true;
        }

        PhysicalQuantity IProfibusTransmitter.GetProfibusProcessValue(int profibusProcessTypeID)
        {
            lock (_lock)
            {
                PhysicalQuantity result = PhysicalQuantity.Empty;

                // An ID matching none of the six known ones falls back to TRANS1_PRIMARY_VALUE,
                // the same item chosen for the primary-value ID.
                PAProcessItem processType = PAProcessItem.TRANS1_PRIMARY_VALUE;

                if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID)
                {
                    processType = PAProcessItem.TRANS1_PRIMARY_VALUE;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID)
                {
                    processType = PAProcessItem.TRANS1_SENSOR_VALUE;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID)
                {
                    processType = PAProcessItem.TRANS1_SECONDARY_VALUE_1;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID)
                {
                    processType = PAProcessItem.TRANS1_TRIMMED_VALUE;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID)
                {
                    processType = PAProcessItem.TRANS1_SECONDARY_VALUE_2;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_STATIC_PRESS_VALUE.ID)
                {
                    processType = PAProcessItem.TRANS1_STATIC_PRESS_VALUE;
                }
                
                iResponse<Selbera.Comm.Data.Common.ValueAndUnit> response = _DeviceCommInstance.GetProcess(processType);

                if (response.IsCorrect)
                {
                    // Value and unit go through CreateRightInstance. On failure, the Empty
                    // assigned above is returned.
                    result = PhysicalQuantity.CreateRightInstance(response.Result.Value, response.Result.Unit);
                }

                return result;
            }
        }

        bool IProfibusTransmitter.SetProfibusProcessDisplay(int profibusProcessTypeID)
        {
            // Returns true without sending anything, whatever ID is given.
            return true;
        }
        #endregion
    }
}
