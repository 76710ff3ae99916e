/*
 * Answers temperature-field and temperature-gauge queries. Subclasses choose the field type and
 * whether the ranges are fixed through two virtual hooks. When the ranges are fixed, the
 * overridable properties in T03Base supply them; otherwise the device is queried on every call,
 * with no cache and no lock. The gauge range reuses the controller's cached RatedControlRange, and
 * the gauge temperature is the measured value from the same control data that
 * GetProcessTemperature reads.
 */
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;

namespace Cal2.Device.T03
{
    public partial class T03Base:ITemperatureField
    {

        #region ITemperatureField

        /// <summary>
        /// Subclasses override this to return true when they supply TemperatureFieldRatedRange and
        /// TemperatureFieldSetPointRange instead of reading them from the device.
        /// </summary>
        protected virtual bool GetIsFixedTemperatureRange() { return false; }
        protected virtual TemperatureFieldType GetTemperatureFieldType() { return TemperatureFieldType.WellBlock; }    //0: temperature block 1: temperature liqiud

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return GetIsFixedTemperatureRange(); }
        }

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return GetTemperatureFieldType(); }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // With fixed ranges the device is never asked, so the subclass's properties must be
            // overridden, or this returns TemperatureRange.Empty.
            if (GetIsFixedTemperatureRange())
            {
                return TemperatureFieldRatedRange;
            }

            var response = _DeviceCommInstance.GetRatedControlRange();
            if (response.IsCorrect)
            {
                return new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            if (GetIsFixedTemperatureRange())
                return TemperatureFieldSetPointRange;

            Selbera.Domain.Thermology.TemperatureRange range;
            var response2 = _DeviceCommInstance.GetSetTemperatureRange(out range);
            // As in SetPointRange, the out range is used only when both IsCorrect and Result are
            // true.
            if (response2.IsCorrect && response2.Result)
            {
                return new TemperatureRange(range.LowerValue, range.UpperValue, range.Unit);
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }
        #endregion

        #region ITemperatureGauge
        bool ITemperatureGauge.IsStandaloneDevice { get { return false; } }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Goes through the controller interface, so it returns the cached range, or null if
            // the device has never answered correctly.
            return ((ITemperatureController)ISolutionDeviceInterface).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Issues a full control-data read and keeps only MeasureTemperature.
            var response = _DeviceCommInstance.GetCurrentControlData();
            if (response.IsCorrect)
                return new Temperature(response.Result.MeasureTemperature.Value, response.Result.MeasureTemperature.Unit);
            return Temperature.Empty;
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return _DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }
        #endregion
    }
}
