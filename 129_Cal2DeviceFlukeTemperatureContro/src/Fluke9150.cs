/*
 * Describes one dry-well temperature device to the Cal2 layer by giving the identifier and
 * comm-layer type the base class works with, plus its fixed ranges: control 50–1200 °C, rated
 * field 150–1200 °C and set point 0–1210 °C. All other behaviour is inherited from
 * FlukeTemperatureControllerBase.
 */
using System;
using System.Xml.Serialization;

using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.FlukeTemperatureController.Base;


namespace Cal2.Device.FlukeTemperatureController
{
    /// <summary>
    /// Summary description for Fluke9150.
    /// </summary>
    [ConfigurableDevice("6531")]
    public class Fluke9150 : FlukeTemperatureControllerBase, ITemperatureController, ITemperatureField, ITemperatureGauge, ITemperatureReference
    {
        protected override string CurrentDeviceID
        {
            get { return "Fluke9150"; }
        }

        protected override Type DeviceCommInstanceType
        {
            get { return typeof(Selbera.Comm.Devices.FlukeTemperatureController.FieldDryWell.FieldMetrologyWell.Fluke9150); }
        }

        public Fluke9150()
        {
            
        }

        /// <summary>
        /// Created once per object, so every read of RatedControlRange returns this same instance.
        /// Its 50 °C lower bound sits below the 150 °C rated field range.
        /// </summary>
        private TemperatureRange _RatedControlRange = new TemperatureRange(50, 1200, Selbera.Domain.Thermology.TemperatureUnit.C);

        Cal2.MetrologyBase.Temperatures.TemperatureFieldType ITemperatureField.DeviceType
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
        /// Builds a new range on each call.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(150, 1200, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        /// <summary>
        /// Spans 0 to 1210 °C: 150 °C below the rated field minimum and 10 °C above its maximum.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 1210, Selbera.Domain.Thermology.TemperatureUnit.C);
        }
    }
}
